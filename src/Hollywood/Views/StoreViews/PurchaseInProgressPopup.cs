/*
 * Popup view whose Init, after the base setup, sets its back button to NotCloseable so back input
 * cannot dismiss it.
 */
using FenbeVex.Core.UI;
using FenbeVex.Game.CommonUI;
using FenbeVex.Localization;
using FenbeVex.UI;

namespace Hollywood.Views.StoreViews
{
    public class PurchaseInProgressPopup : PopupView
    {
        public override void Init()
        {
            base.Init();
            backButtonType = PopupBackButtonType.NotCloseable;
        }
    }
}
