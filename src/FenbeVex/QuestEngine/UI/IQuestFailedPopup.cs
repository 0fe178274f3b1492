namespace FenbeVex.QuestEngine.UI
{
    /// <summary>
    /// The quest popup shown when a quest event ends unfinished.
    /// </summary>
    public interface IQuestFailedPopup : IQuestCompletedPopup
    {
    }
}
