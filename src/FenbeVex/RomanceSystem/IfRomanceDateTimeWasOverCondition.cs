/*
 * Passes the character data's dateTimeWasOver flag through as the result.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceDateTimeWasOverCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get
            {
                return $"Date time was over condition for {this.character}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);

            return data.dateTimeWasOver;
        }
    }
}
