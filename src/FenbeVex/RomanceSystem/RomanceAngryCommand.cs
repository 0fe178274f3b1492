/*
 * Puts a character into the Angry date state and applies the penalties. It starts an angry
 * cooldown, adds the breakup points for an unfinished date at the current milestone, and pauses
 * temptation; both timers count from the current timestamp.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceAngryCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        [Inject]
        private ITimeProvider timeProvider;
        
        private CharacterConfig character;

        public RomanceAngryCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var data = romanceModel.GetCharacterData(character.id);
            data.angryCooldownTimestamp = timeProvider.Timestamp + romanceModel.Config.angryCooldownTime;

            // The config is looked up at the character's current milestone level, so the size of
            // the penalty depends on that level.
            var config = romanceModel.GetMilestoneConfig(character.id, data.milestoneLevel);
            var points = config.breakupPointsWhenPlayerFailsToFinishDate;
            data.breakupPoints += points;
            
            // With a timestamp of 1000 and a temptationCheatingPauseTime of 300, the pause lasts
            // until 1300.
            romanceModel.TemptationPauseTimestamp = timeProvider.Timestamp + romanceModel.Config.temptationCheatingPauseTime;
            
            data.dateState = RomanceDateState.Angry;

            return new CommandResult(true, true);
        }
    }
}
