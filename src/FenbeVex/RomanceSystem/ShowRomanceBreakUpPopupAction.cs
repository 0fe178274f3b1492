/*
 * Shows the romance break-up popup and keeps the task running until the popup has finished hiding.
 * It then unsubscribes from that popup and ends with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Hollywood.Views.RomanceViews;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.UI;

namespace FenbeVex.RomanceSystem
{
    public class ShowRomanceBreakUpPopupAction : RomanceAction
    {
        [Inject]
        private PopUpManager popupManager;

        protected override string info
        {
            get { return "Show breakUp popup"; }
        }

        protected override void OnExecute()
        {
            var popup = popupManager.Show<IRomanceBreakUpPopup>();
            popup.SetData();
            popup.OnHideComplete += OnHideComplete;
        }

        private void OnHideComplete(IPopUpView x)
        {
            // Removing the handler from the popup passed in means a later hide of the same popup
            // instance does not end this task a second time.
            x.OnHideComplete -= OnHideComplete;
            EndAction(true);
        }
    }
}
