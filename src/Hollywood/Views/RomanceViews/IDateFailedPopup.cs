/*
 * Adds no members to IDateCompletePopup; only the type differs.
 */
namespace Hollywood.Views.RomanceViews
{
    public interface IDateFailedPopup : IDateCompletePopup
    {
    }
}
