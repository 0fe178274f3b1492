/*
 * Popup exposing a read-only StartDate flag and a parameterless SetData.
 */
using FenbeVex.Core.UI;

namespace Hollywood.Views.RomanceViews
{
    public interface IStartRomanceDatePopup : IPopUpView
    {
        bool StartDate { get; }
        void SetData();
    }
}
