/*
 * Declares a romance character view that takes view data and can be uninitialised.
 */
using FenbeVex.RomanceSystem;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceCharacterView
    {
        void Uninit();
        void SetData(RomanceCharacterViewData viewData);
    }
}
