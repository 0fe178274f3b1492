/*
 * Declares the romance popup, which switches to a tab for a given character and sets a tooltip
 * message per tab.
 */
using Hollywood.Views.Relationship;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomancePopup : IPopUpView, IMonoBehaviour
    {
        void NavigateToTab(RomanceTabId tabId, CharacterConfig character);
        void SetTooltip(RomanceTabId tabId, string message);
    }
}
