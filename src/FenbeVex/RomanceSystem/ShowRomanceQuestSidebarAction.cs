/*
 * Tutorial graph action that shows the meet quest in the quest sidebar, keyed by the phone
 * character, then ends at once. It uses the title and description from the tutorial config and the
 * item and details prefabs assigned on the action. HideRomanceQuestSidebarAction removes the same
 * entry.
 */
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Tutorial;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Sidebar")]
    public class ShowRomanceQuestSidebarAction : RomanceAction
    {
        /// <summary>
        /// The prefabs are plain fields set on the action in the graph editor, not blackboard
        /// parameters.
        /// </summary>
        public QuestSidebarViewItem itemPrefab;
        public QuestSidebarDetailsItem detailsPrefab;
        
        [FenbeVex.IoC.Inject]
        private IQuestTutorialSidebar sidebar;

        protected override string info => "Show sidebar quest";

        protected override void OnExecute()
        {
            var title = model.TutorialModel.Config.meetSidebarTitle;
            var description = model.TutorialModel.Config.meetSidebarDescription;
            var phoneCharacter = model.TutorialModel.Config.phoneCharacter;
            
            sidebar.ShowItem(phoneCharacter, title, description, itemPrefab, detailsPrefab);
            EndAction();
        }
    }
}
