/*
 * Declares a sidebar that shows or hides a tutorial entry per character; both prefab arguments are
 * optional and default to null.
 */
using FenbeVex.Configs;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.QuestEngine.Configs;

namespace FenbeVex.QuestEngine.Tutorial
{
    public interface IQuestTutorialSidebar
    {
        void ShowItem(CharacterConfig character, string title, string description,
            QuestSidebarViewItem itemPrefab = null, QuestSidebarDetailsItem detailsPrefab = null);
        void HideItem(CharacterConfig character);
    }
}
