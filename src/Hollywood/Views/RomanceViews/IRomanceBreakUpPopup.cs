/*
 * Declares a break-up popup whose SetData takes no arguments.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceBreakUpPopup : IPopUpView, IMonoBehaviour
    {
        void SetData();
    }
}
