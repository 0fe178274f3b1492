/*
 * Sidebar view whose single call hides and destroys it.
 */
namespace FenbeVex.Core.UI
{
    public interface ISidebarAnimatedView
    {
        void HideAndDestroy();
    }
}
