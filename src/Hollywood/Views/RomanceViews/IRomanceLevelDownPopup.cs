/*
 * Declares a level-down popup that shows a level given as a string.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceLevelDownPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(string level);
    }
}
