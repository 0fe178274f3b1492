/*
 * Game event carrying a character config with animation name, blend name and a reset flag.
 */
using FenbeVex.Configs;
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Events
{
    public class CharacterAnimationEvent : GameEvent
    {
        public CharacterConfig character;
        public string anim;
        public string blend;
        public bool reset;
    }
}
