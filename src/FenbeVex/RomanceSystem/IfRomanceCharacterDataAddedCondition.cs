/*
 * True once the model holds data for the blackboard character, meaning GetCharacterData returns a
 * non-null value for its id.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Utilities;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCharacterDataAddedCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get
            {
                return $"Character data added {this.character}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);

            // Only tests for presence; no field of the data is inspected.
            return data != null;
        }
    }
}
