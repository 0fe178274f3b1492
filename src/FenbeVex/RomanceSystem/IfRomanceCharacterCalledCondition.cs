/*
 * Becomes true when the model's OnCallCharacter event fires for the configured character. OnInit
 * subscribes the handler, and OnCheck alone always returns false. Each call event yields whether
 * the called id equals this character's id.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCharacterCalledCondition : RomanceCondition
    {
        public BBParameter<CharacterConfig> characterConfig;

        protected override string info
        {
            get
            {
                return $"Character {characterConfig} called";
            }
        }

        protected override string OnInit()
        {
            this.model.OnCallCharacter += this.OnCallCharacterHandler;
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void OnCallCharacterHandler(string characterId)
        {
            this.YieldReturn(this.characterConfig.value.id == characterId);
        }
    }
}
