/*
 * Becomes true when the model's OnReviveButtonClicked event fires for the blackboard character.
 * OnInit subscribes the handler, and OnCheck alone always gives false. The handler also stores the
 * clicked view on the blackboard, so later nodes can act on it.
 */
using Hollywood.Views.RomanceViews;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCharacterReviveButtonClickedCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<IRomanceCharacterView> saveRomanceCharacterViewAs;

        protected override string info
        {
            get
            {
                return $"Character {this.character} revive button clicked and save {this.saveRomanceCharacterViewAs}";
            }
        }

        protected override string OnInit()
        {
            this.model.OnReviveButtonClicked += this.OnReviveButtonClickedHandler;
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void OnReviveButtonClickedHandler(string characterId, IRomanceCharacterView view)
        {
            // The view is stored before the id test. A click for any character therefore
            // overwrites the blackboard variable, even when the value yielded is false.
            this.saveRomanceCharacterViewAs.value = view;
            this.YieldReturn(this.character.value.id == characterId);
        }
    }
}
