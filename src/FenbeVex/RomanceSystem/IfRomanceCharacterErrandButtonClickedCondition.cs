/*
 * Becomes true when the model's OnErrandButtonClicked event fires for the configured character.
 * OnInit subscribes the handler. OnCheck by itself always returns false, and each click yields
 * whether the clicked id matches this character's id.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCharacterErrandButtonClickedCondition : RomanceCondition
    {
        public BBParameter<CharacterConfig> characterConfig;

        protected override string info
        {
            get
            {
                return $"Character {characterConfig} errand button clicked";
            }
        }

        protected override string OnInit()
        {
            this.model.OnErrandButtonClicked += this.OnErrandButtonClickedHandler;
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void OnErrandButtonClickedHandler(string characterId)
        {
            this.YieldReturn(this.characterConfig.value.id == characterId);
        }
    }
}
