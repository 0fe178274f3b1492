/*
 * A condition node that is true when the romance model reports an active date with the blackboard
 * character. It looks up that character's data by config id and passes the data to
 * HasActiveDateWith.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class HasActiveDateWithCharacterCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        public HasActiveDateWithCharacterCondition() : base()
        {
        }

        protected override string info
        {
            get
            {
                return $"has active date with {character}";
            }
        }

        protected override bool OnCheck()
        {
            // character.value must be set on the blackboard, because its id is the key for the
            // lookup.
            var characterData = model.GetCharacterData(character.value.id);
            return model.HasActiveDateWith(characterData);
        }
    }
}
