/*
 * True when the model's romance character map has an entry keyed by the character's id. Only the
 * key is tested; the stored data is never read.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceInterestCharacterCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get
            {
                return "romance interest character " + this.character;
            }
        }

        protected override bool OnCheck()
        {
            return this.model.RomanceCharacters.ContainsKey(this.character.value.id);
        }
    }
}
