/*
 * Base for romance popup tabs: subclasses receive the global view model by injection and may
 * override ShowTab and HideTab, which do nothing by default.
 */
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using FenbeVex.Game.ApplicationModels;

namespace Hollywood.Views.RomanceViews
{
    public abstract class RomancePopupTab : UIView, Injectable
    {
        [Inject] internal GlobalViewModel globalViewModel;

        internal virtual void ShowTab()
        {
        }

        internal virtual void HideTab()
        {
        }
    }
}
