/*
 * A command that sets the mood on the character data looked up by the given id and reports
 * success. Unlike the date-state commands, it does not call StateChanged on the model.
 */
using FenbeVex.IoC.Commands;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceMoodCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private string characterId;
        private RomanceMood mood;

        public RomanceMoodCommand(string characterId, RomanceMood mood)
        {
            this.characterId = characterId;
            this.mood = mood;
        }

        public override CommandResult Execute()
        {
            var character = romanceModel.GetCharacterData(characterId);
            character.mood = mood;
            return new CommandResult(true, true);
        }
    }
}
