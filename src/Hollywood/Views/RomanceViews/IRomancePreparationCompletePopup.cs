/*
 * Declares a preparation-complete popup with a title, a description and a float bonus progress.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomancePreparationCompletePopup : IPopUpView, IMonoBehaviour
    {
        void SetData(string title, string description);
        void SetBonusData(float progress);
    }
}
