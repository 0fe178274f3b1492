/*
 * Header variant with no members beyond PopupHeaderWidget.
 */
namespace Hollywood.Views.UI
{
    public class PopupHeader2Widget : PopupHeaderWidget
    {
    }
}
