/*
 * Command that sets a character's date state to BreakupCall and then notifies the model through
 * StateChanged.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RomanceBreakupCallCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        
        private readonly CharacterConfig character;

        public RomanceBreakupCallCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var data = romanceModel.GetCharacterData(character.id);

            data.dateState = RomanceDateState.BreakupCall;

            // StateChanged runs after the state is written, so anything it triggers already sees
            // BreakupCall.
            romanceModel.StateChanged();

            return new CommandResult(true, true);
        }
    }
}
