/*
 * Sidebar graph action that hides the tutorial's quest sidebar entry and then ends at once. The
 * entry is keyed by the phone character from the tutorial config.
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
    public class HideRomanceQuestSidebarAction : RomanceAction
    {
        [FenbeVex.IoC.Inject]
        private IQuestTutorialSidebar sidebar;
        
        protected override string info => "Hide sidebar quest";

        protected override void OnExecute()
        {
            var phoneCharacter = model.TutorialModel.Config.phoneCharacter;
            // ShowRomanceQuestSidebarAction shows the item under this same phone character key, so
            // this call removes that entry.
            sidebar.HideItem(phoneCharacter);
            EndAction();
        }
    }
}
