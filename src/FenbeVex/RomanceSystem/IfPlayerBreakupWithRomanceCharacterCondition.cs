/*
 * Becomes true when the model's OnBreakupWithCharacter event fires for the blackboard character.
 * OnInit subscribes the handler. Polling through OnCheck always gives false. Each event yields
 * true or false depending on whether its id matches this character's id.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfPlayerBreakupWithRomanceCharacterCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get
            {
                return $"Player clicks button to breakup with {this.character}";
            }
        }

        protected override string OnInit()
        {
            this.model.OnBreakupWithCharacter += this.OnBreakupWithCharacterHandler;
            
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void OnBreakupWithCharacterHandler(string characterId)
        {
            this.YieldReturn(this.character.value.id == characterId);
        }
    }
}
