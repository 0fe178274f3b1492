/*
 * Declares a romance progress points popup filled from character view data.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceProgressPointsPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(RomanceCharacterViewData viewData);
    }
}
