using FenbeVex.Core.UI;

namespace Hollywood.Views.DialogSystemViews
{
    /// <summary>
    /// The text bubble inside a conversation view.
    /// </summary>
    public interface IDialogView : IUIView
    {
    }
}
