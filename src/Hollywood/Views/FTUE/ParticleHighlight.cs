/*
 * A particle view that fires an Animator trigger each time it is enabled. The trigger name comes
 * from the inspector or from TriggerName and must be set before enabling.
 */
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.FTUE
{
    public class ParticleHighlight : ParticlesView
    {
        [SerializeField]
        private string triggerName;

        public string TriggerName
        {
            get
            {
                return this.triggerName;
            }
            set
            {
                this.triggerName = value;
            }
        }

        private void OnEnable()
        {
            // The Animator comes from the As extension on this component.
            Animator animator = this.As<Animator>();
            animator.SetTrigger(this.triggerName);
        }
    }
}
