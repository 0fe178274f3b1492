namespace FenbeVex.QuestEngine.UI
{
    /// <summary>
    /// Dialog button of a repeatable quest.
    /// </summary>
    public interface IDialogRepeatableButtonView : IDialogButtonView
    {
    }
}
