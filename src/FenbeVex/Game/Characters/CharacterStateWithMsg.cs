/*
 * Bundles a character state with a message string and an event id into a serializable record, and
 * Clone returns a new record that holds the same three field values.
 */
using System;

namespace FenbeVex.Game.Characters
{
    [Serializable]
    public class CharacterStateWithMsg : FenbeVex.Core.Patterns.Clone.ICloneable<CharacterStateWithMsg>
    {
        public FenbeVex.Game.Characters.CharacterState state;
        public string message;        
        public string eventId;
        
        public CharacterStateWithMsg Clone()
        {
            var cloneState = new CharacterStateWithMsg();
            cloneState.state = state;
            cloneState.message = message;
            cloneState.eventId = eventId;
            return cloneState;
        }
    }
}
