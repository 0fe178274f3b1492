/*
 * Variant of PopupNextButtonWidget that adds no members of its own.
 */
namespace Hollywood.Views.UI
{
    public class PopupNextButton1Widget : PopupNextButtonWidget
    {
    }
}
