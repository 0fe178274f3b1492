/*
 * Game event tagged with an input type; BackButton is its only value.
 */
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Events
{
    public class InputEvent : GameEvent
    {
        public InputEventType type;

        public enum InputEventType
        {
            BackButton
        }
    }
}
