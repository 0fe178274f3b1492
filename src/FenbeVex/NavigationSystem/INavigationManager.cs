/*
 * Declares a navigation manager with Init and Uninit calls and a read-only flag for whether a
 * dropdown is open.
 */
namespace FenbeVex.NavigationSystem
{
    public interface INavigationManager
    {
        void Init();

        bool DropDownOpened { get; }

        void Uninit();
    }
}
