/*
 * A command that sets the character's date state to StartDate and raises StateChanged on the
 * romance model. All other character data is left unchanged.
 */
using FenbeVex.Configs;
using FenbeVex.IoC.Commands;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceStartDateCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private CharacterConfig character;

        public RomanceStartDateCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(character.id);
            characterData.dateState = RomanceDateState.StartDate;
            romanceModel.StateChanged();
            return new CommandResult(true, true);
        }
    }
}
