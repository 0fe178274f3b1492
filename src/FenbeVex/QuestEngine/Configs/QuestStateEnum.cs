namespace FenbeVex.QuestEngine.Configs
{
    /// <summary>
    /// Values rise with progress, from None = 0 to Collected = 6. Comparisons such as "available or
    /// higher" rely on this order.
    /// </summary>
    public enum QuestStateEnum
    {
        /// <summary>
        /// No value to be used when a quest does not have a yet to be determined state.
        /// </summary>
        None = 0,
        /// <summary>
        /// No user interaction needed.
        /// </summary>
        Available = 1,
        /// <summary>
        /// Accepts quest. Can be any quest type.
        /// </summary>
        Accepted = 2,
        /// <summary>
        /// Quest is currently started.
        /// </summary>
        Active = 3,
        /// <summary>
        /// Quest that has been accepted and has completed all goals. Can be collected.
        /// </summary>
        Finished = 4,
        /// <summary>
        /// Failed quest.
        /// </summary>
        Failed = 5,
        /// <summary>
        /// Collected Quest that has the highest state value. Collected quests can be reactivated.
        /// </summary>
        Collected = 6
    }
}
