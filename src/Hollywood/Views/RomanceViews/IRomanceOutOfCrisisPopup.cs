/*
 * Declares an out-of-crisis popup filled from one romance character view data object.
 */
using FenbeVex.Core.UI;
using FenbeVex.RomanceSystem;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceOutOfCrisisPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(RomanceCharacterViewData viewData);
    }
}
