namespace FenbeVex.QuestEngine.Configs
{
    /// <summary>
    /// Which window is shown when a quest is completed.
    /// </summary>
    public enum QuestCompletedRewardWindowType
    {
        /// <summary>
        /// Quest completed window with big header and buttons
        /// </summary>
        Big,

        /// <summary>
        /// Quest completed window with small header and buttons
        /// </summary>
        Small,

        /// <summary>
        /// No reward window
        /// </summary>
        None,

        /// <summary>
        /// The STANDARD POPUP for the special rewards.
        /// </summary>
        StandardPopup
    }
}
