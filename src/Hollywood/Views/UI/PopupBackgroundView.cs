/*
 * UIView subclass with no members of its own.
 */
using FenbeVex.UI;

namespace Hollywood.Views.UI
{
    public class PopupBackgroundView : UIView
    {
    }
}
