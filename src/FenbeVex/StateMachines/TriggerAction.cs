/*
 * Graph action, listed under the FenbeVex/Misc category, that fires a named trigger on the
 * injected state-machine trigger service and ends immediately.
 */
using FenbeVex.Game.StateMachines;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.StateMachines
{
    [Category("FenbeVex/Misc")]
    public class TriggerAction : ActionTask
    {
        [Inject] readonly IStateMachineTriggers triggers;
        public BBParameter<string> triggerName;
        protected override string info => $"Trigger {triggerName}";

        protected override void OnExecute()
        {
            triggers.Trigger(triggerName.value);
            EndAction();
        }
    }
}
