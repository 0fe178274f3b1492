/*
 * Nine sidebar item states, from Idle and Locked through new-quest states to Collected and Timer;
 * Idle is the default.
 */
namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public enum SidebarState
    {
        Idle,
        Locked,
        Available,
        Active,
        UnlockAnimation,
        NewQuestLocked,
        NewQuestAvailable,
        Collected,
        Timer
    }
}
