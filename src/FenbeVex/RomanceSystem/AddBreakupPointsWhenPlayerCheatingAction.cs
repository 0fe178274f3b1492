/*
 * Node task for a romance graph that adds breakup points to the blackboard character when the
 * player cheats. The amount comes from the milestone config for the character's current milestone
 * level, and the task ends with success once the command has run.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class AddBreakupPointsWhenPlayerCheatingAction : RomanceAction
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
            // The milestone level is read from the character's saved data, so the points follow
            // whatever that level's config holds.
            var milestoneConfig = model.GetMilestoneConfig(character.value.id, charData.milestoneLevel);
            var points = milestoneConfig.breakupPointsWhenPlayerCheating;

            var command = new RomanceAddBreakupPointsCommand(character.value, points);
            // Fills in the command's dependencies before the injected executor runs it.
            command.Inject();
            commandExecutor.Execute(command);

            EndAction(true);
        }
    }
}
