namespace Hollywood.Views.QuestsViews.CashQuest
{
    /// <summary>
    /// Lifecycle of a pin in the cash quest mini-game.
    /// </summary>
    public enum CashQuestPinState
    {
        Closed,
        Opened,
        Cooldown
    }
}
