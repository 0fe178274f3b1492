/*
 * Game event that pairs one of four pointer actions, including a three-finger touch ending, with a
 * Vector2 mouse position.
 */
using FenbeVex.IoC.Events;
using UnityEngine;

namespace FenbeVex.Game.Events
{
    public class MouseEvent : GameEvent
    {
        public MouseEventType type;

        public Vector2 mousePosition;

        public enum MouseEventType
        {
            LeftDown,
            LeftUp,
            RightDown,
            ThreeFingerTouchEnded
        }
    }
}
