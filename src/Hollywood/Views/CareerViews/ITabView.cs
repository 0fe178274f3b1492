/*
 * A career tab that is shown from a CareerViewModel, then hidden.
 */
using FenbeVex.Game.CareerSystem;

namespace Hollywood.Views.CareerViews
{
    public interface ITabView
    {
        void ShowTab(CareerViewModel viewModel);
        void HideTab();
    }
}
