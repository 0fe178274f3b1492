/*
 * Sidebar graph action that hides the romance sidebar item for the character in its blackboard
 * parameter and ends at once. It derives directly from ActionTask and does not use the romance
 * model.
 */
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Localization;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Sidebar")]
    public class HideRomanceSidebarAction : ActionTask
    {
        public BBParameter<CharacterConfig> character;
        
        [FenbeVex.IoC.Inject]
        private IRomanceSidebar sidebar;

        protected override string info => $"Hide sidebar for {character}";

        protected override void OnExecute()
        {
            sidebar.HideItem(character.value);
            EndAction();
        }
    }
}
