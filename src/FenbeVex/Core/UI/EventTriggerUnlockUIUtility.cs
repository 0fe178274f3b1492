/*
 * Default utility whose Init leaves the trigger untouched, so the serialized trigger stays in use.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.EventTriggerSystem;

namespace FenbeVex.Core.UI
{
    public class EventTriggerUnlockUIUtility : IEventTriggerUnlockUIUtility
    {
        public void Init(ref EventTriggerConfig trigger, EventTriggerConfig tempTrigger)
        {
        }
    }
}
