/*
 * Moves a character to the EndDate state. Once the tutorial is complete, it flags dateTimeWasOver
 * if the deadline set by RomanceDateCommand has passed, then calls StateChanged.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceEndDateCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        [Inject]
        private ITimeProvider timeProvider;
        
        private CharacterConfig character;

        public RomanceEndDateCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var data = romanceModel.GetCharacterData(character.id);
            data.dateState = RomanceDateState.EndDate;

            if (romanceModel.TutorialModel.isComplete)
            {
                // With a deadline of 1000 and a current time of 1000, diffTime is 0 and the flag
                // is set. At 999, diffTime is 1 and the flag keeps whatever value it had.
                var diffTime = data.dateData.dateTimestamp - timeProvider.Timestamp;
                if (diffTime <= 0)
                {
                    data.dateTimeWasOver = true;
                }
            }
            
            romanceModel.StateChanged();
            return new CommandResult(true, true);
        }
    }
}
