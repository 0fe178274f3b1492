/*
 * Adds an Animator running the serialized controller to the parent object at Start and destroys
 * that same Animator when this view is destroyed. The parent therefore carries the highlight
 * animation only while this view exists. Without a parent, or when AddComponent returns nothing,
 * no Animator is stored and nothing is destroyed.
 */
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace Hollywood.Views.FTUE
{
    public class HighlightBackground : View
    {
        [SerializeField]
        private RuntimeAnimatorController animatorController;
        private Animator _animator;

        private void Start()
        {
            Transform parent = this.transform.parent;
            if (!((Object)parent != (Object)null))
                return;
            Animator highlightModalAnimator = parent.gameObject.AddComponent<Animator>();
            if (!((Object)highlightModalAnimator != (Object)null))
                return;
            highlightModalAnimator.runtimeAnimatorController = this.animatorController;
            this._animator = highlightModalAnimator;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!((Object)this._animator != (Object)null))
                return;
            Object.Destroy((Object)this._animator);
        }
    }
}
