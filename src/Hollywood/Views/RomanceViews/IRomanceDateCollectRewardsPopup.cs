/*
 * Popup whose only member of its own is a parameterless SetData.
 */
using FenbeVex.Core.UI;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceDateCollectRewardsPopup : IPopUpView
    {
        void SetData();
    }
}
