/*
 * Event carrying an elapsed time value in deltaTime for subscribers.
 */
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Events
{
    public class TickEvent : GameEvent
    {
        public float deltaTime;
    }
}
