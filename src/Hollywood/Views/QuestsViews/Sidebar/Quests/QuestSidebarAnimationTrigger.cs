/*
 * Two sidebar animation triggers with explicit values 0 and 1.
 */
namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public enum QuestSidebarAnimationTrigger
    {
        StartQuest = 0,
        SelectCharacter = 1
    }
}
