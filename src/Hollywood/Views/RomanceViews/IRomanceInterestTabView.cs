/*
 * Adds no members to IRomanceTabView; only the type differs.
 */
namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceInterestTabView : IRomanceTabView
    {
    }
}
