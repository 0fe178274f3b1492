/*
 * Declares a romance sidebar that shows or hides a character entry.
 */
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceSidebar
    {
        void ShowItem(CharacterConfig character);
        void HideItem(CharacterConfig character);
    }
}
