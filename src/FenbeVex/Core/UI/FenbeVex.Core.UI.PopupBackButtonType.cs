/*
 * Back button behaviours a popup can be given.
 */
namespace FenbeVex.Core.UI
{
    public enum PopupBackButtonType
    {
        Close,
        NoEffect,
        NotCloseable
    }
}
