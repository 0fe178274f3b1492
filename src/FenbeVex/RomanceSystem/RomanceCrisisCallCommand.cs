/*
 * Moves a character into the CrisisCall date state and sets its crisis deadline from the current
 * time. It then notifies the model through StateChanged.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceCrisisCallCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        [Inject]
        private ITimeProvider timeProvider;
        
        private readonly CharacterConfig character;

        public RomanceCrisisCallCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var data = romanceModel.GetCharacterData(character.id);
            
            data.dateState = RomanceDateState.CrisisCall;
            // With a timestamp of 2000 and a crisisTime of 120, crisisTimestamp becomes 2120.
            var time = timeProvider.Timestamp + romanceModel.Config.crisisTime;
            data.crisisTimestamp = time;
            
            romanceModel.StateChanged();

            return new CommandResult(true, true);
        }
    }
}
