/*
 * Shows a confirm popup with the breakup title and description keys and waits for the player's
 * answer. The first callback saves true and the second saves false, and both end with success, so
 * the graph branches on the saved bool rather than on the task result.
 */
using NodeCanvas.Framework;
using FenbeVex.Game.CommonUI;
using FenbeVex.IoC;
using FenbeVex.UI;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Show the breakup confirmation popup window
    /// </summary>
    public class ShowRomanceBreakupConfirmationPopupAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<bool> saveIsConfirmedAs;

        [Inject]
        private PopUpManager popUpManager;

        protected override string info
        {
            get { return "Show breakup confirmation and save " + saveIsConfirmedAs; }
        }

        protected override void OnExecute()
        {
            var popup = popUpManager.Show<IConfirmPopup>();
            popup.SetData("confirm.popup.breakup.title", "confirm.popup.breakup.description",
                () =>
                {
                    saveIsConfirmedAs.value = true;
                    EndAction(true);
                },
                () =>
                {
                    saveIsConfirmedAs.value = false;
                    EndAction(true);
                });
        }
    }
}
