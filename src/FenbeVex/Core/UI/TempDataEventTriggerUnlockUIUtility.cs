/*
 * Utility whose Init replaces the caller's trigger with tempTrigger through the ref parameter, but
 * only when both are non-null.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.EventTriggerSystem;

namespace FenbeVex.Core.UI
{
    public class TempDataEventTriggerUnlockUIUtility : IEventTriggerUnlockUIUtility
    {
        public void Init(ref EventTriggerConfig trigger, EventTriggerConfig tempTrigger)
        {
            if (tempTrigger != null && trigger != null)
            {
                trigger = tempTrigger;
            }
        }
    }
}
