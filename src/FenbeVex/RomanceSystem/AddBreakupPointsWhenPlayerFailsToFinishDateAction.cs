/*
 * Node task that adds breakup points to the blackboard character when the player fails to finish a
 * date. The amount is read from the milestone config at the character's current milestone level,
 * and the task succeeds after the command runs.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class AddBreakupPointsWhenPlayerFailsToFinishDateAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return string.Format("Breakup points for " + character); }
        }

        protected override void OnExecute()
        {
            var charData = model.GetCharacterData(character.value.id);
            // The lookup uses the milestone level stored in the character data, so the amount
            // tracks the config of that level.
            var milestoneConfig = model.GetMilestoneConfig(character.value.id, charData.milestoneLevel);
            var points = milestoneConfig.breakupPointsWhenPlayerFailsToFinishDate;

            var command = new RomanceAddBreakupPointsCommand(character.value, points);
            // The command must be injected before the executor runs it.
            command.Inject();
            commandExecutor.Execute(command);

            EndAction(true);
        }
    }
}
