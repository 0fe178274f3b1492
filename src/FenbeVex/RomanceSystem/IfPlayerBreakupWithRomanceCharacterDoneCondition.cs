/*
 * Becomes true when the model's OnBreakupWithCharacterDone event fires for the blackboard
 * character. OnInit subscribes the handler, and OnCheck by itself always gives false. Each event
 * yields the result of comparing its id with this character's id.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfPlayerBreakupWithRomanceCharacterDoneCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get
            {
                return $"Player breakup done with {this.character}";
            }
        }

        protected override string OnInit()
        {
            this.model.OnBreakupWithCharacterDone += this.OnBreakupWithCharacterHandler;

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
