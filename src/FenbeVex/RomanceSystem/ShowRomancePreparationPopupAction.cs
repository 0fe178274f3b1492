/*
 * Shows the preparation popup for a romance task and records whether the player started it. The
 * blackboard flag is set to false first and becomes true only if the popup raises startEvent. The
 * action ends when the popup finishes hiding. Optional tasks get the bonus title together with the
 * character's current date progress.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class ShowRomancePreparationPopupAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<bool> savePreparationPopupAcccepted;
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<RomanceTaskWrapper> romanceTaskWrapper;
        
        [Inject]
        private PopUpManager popupManager;
        [Inject]
        private ILocalizationManager localization;
        
        protected override string info => "Show preparation popup for " + character + " and save " +
                                          savePreparationPopupAcccepted;

        protected override void OnExecute()
        {
            // Reset before the popup opens so that a true value from an earlier run does not carry
            // over when the player closes without starting.
            savePreparationPopupAcccepted.value = false;
            var popup = popupManager.Show<IRomancePreparationPopup>();
            
            var config = romanceTaskWrapper.value.Config;
            if (romanceTaskWrapper.value.Mandatory)
            {
                popup.SetData(localization["romance.preparation.popup.title"],
                    localization[config.Description]);
            }
            else
            {
                popup.SetData(localization["romance.preparation.bonus.popup.title"],
                    localization[config.Description]);

                var data = model.GetCharacterData(character.value.id);
                // Unlike the completion popup, progress here uses the current points without
                // adding optionalTaskPoints.
                var progress = model.GetDateProgress(data.dateData.points);
                
                popup.SetBonusData(progress);
            }

            popup.startEvent += () => savePreparationPopupAcccepted.value = true;
            
            popup.OnHideComplete += OnHideComplete;
        }

        /// <summary>
        /// The handler is removed before ending so this popup does not call it again.
        /// </summary>
        private void OnHideComplete(IPopUpView x)
        {
            x.OnHideComplete -= OnHideComplete;
            EndAction();
        }
    }
}
