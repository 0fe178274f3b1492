/*
 * Init takes the trigger by ref, so it can replace the caller's trigger variable.
 */
using FenbeVex.EventTriggerSystem;

namespace FenbeVex.Core.UI
{
    public interface IEventTriggerUnlockUIUtility
    {
        void Init(ref EventTriggerConfig trigger, EventTriggerConfig tempTrigger);
    }
}
