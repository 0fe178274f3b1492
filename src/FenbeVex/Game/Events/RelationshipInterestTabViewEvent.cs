/*
 * Event with no payload; its type alone is the signal.
 */
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Events
{
    public class RelationshipInterestTabViewEvent : GameEvent
    {
    }
}
