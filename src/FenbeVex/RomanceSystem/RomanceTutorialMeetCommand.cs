/*
 * A command that sets a character's date state to Meet and reports success. It writes nothing else
 * and, unlike RomanceStartDateCommand, does not call StateChanged on the romance model.
 */
using FenbeVex.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTutorialMeetCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private CharacterConfig character;

        public RomanceTutorialMeetCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(character.id);
            characterData.dateState = RomanceDateState.Meet;
            return new CommandResult(true, true);
        }
    }
}
