/*
 * Marks a character's date as a no-show. It replaces the character's pre-date data with a fresh
 * PredateData and sets the date state to NoShow. StateChanged is called on the romance model only
 * after both writes.
 */
using FenbeVex.Configs;
using FenbeVex.IoC.Commands;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceNoShowCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private CharacterConfig character;

        public RomanceNoShowCommand(CharacterConfig character)
        {
            this.character = character;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(character.id);
            characterData.predateData = new PredateData();
            characterData.dateState = RomanceDateState.NoShow;

            romanceModel.StateChanged();

            return new CommandResult(true, true);
        }
    }
}
