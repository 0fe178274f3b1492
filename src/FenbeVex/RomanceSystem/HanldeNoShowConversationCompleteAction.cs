/*
 * Node action run when a no-show conversation ends. It looks up the character's current milestone
 * and triggers a date through RomanceTriggerDateCommand, passing a null second argument, 0, and
 * that milestone's breakup points for failing to show up. Then it ends successfully.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class HanldeNoShowConversationCompleteAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [FenbeVex.IoC.Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Hanlde no show conversation complete for " + character; }
        }

        protected override void OnExecute()
        {
            // model comes from the RomanceAction base class. The saved milestoneLevel picks which
            // milestone config supplies the breakup points.
            var romanceData = this.model.GetCharacterData(this.character.value.id);
            var milestone = this.model.GetMilestoneConfig(this.character.value.id, romanceData.milestoneLevel);
            var breakupPoints = milestone.breakupPointsWhenPlayerFailsToShowUpForDate;

            var command = new RomanceTriggerDateCommand(this.character.value, null, 0, breakupPoints);
            command.Inject();
            this.commandExecutor.Execute(command);
            EndAction(true);
        }
    }
}
