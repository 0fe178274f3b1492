/*
 * Graph action that shows a popup view through the popup manager and keeps running until that
 * popup finishes hiding; the hide handler unsubscribes itself before ending.
 */
using FenbeVex.IoC;
using FenbeVex.UI;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
    public class ShowPopupAction : GameAction
    {
        [Inject] PopUpManager popupManager;
        public BBParameter<PopupView> popupView;
        protected override string info => $"Show {popupView}";

        protected override void OnExecute()
        {
            popupManager.Show(popupView.value).OnHideComplete += OnHideComplete;
        }

        void OnHideComplete(FenbeVex.Core.UI.IPopUpView x)
        {
            x.OnHideComplete -= OnHideComplete;
            EndAction();
        }
    }
}
