/*
 * Shows the start errand popup for the character in its parameter and keeps running until the
 * popup finishes hiding, then unsubscribes and ends.
 */
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.UI;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class ShowRomanceStartErrandPopupAction : RomanceAction
    {
        /// <summary>
        /// Unlike the other parameters in these actions, this one is not marked BlackboardOnly.
        /// </summary>
        public BBParameter<CharacterConfig> characterConfig;
        
        [Inject]
        private PopUpManager popupManager;
        
        protected override string info => "Show start errand popup";

        protected override void OnExecute()
        {
            var popup = popupManager.Show<IRomanceStartErrandPopup>();
            popup.SetData(characterConfig.value);
            popup.OnHideComplete += OnHideComplete;
        }

        private void OnHideComplete(IPopUpView x)
        {
            x.OnHideComplete -= OnHideComplete;
            EndAction();
        }
    }
}
