/*
 * Event reporting a timer as either skipped or expired, as chosen by type.
 */
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Events
{
    public class TimerEvent : GameEvent
    {
        public enum TimerEventType
        {
            Skip,
            Expired
        }

        public TimerEventType type;
    }
}
