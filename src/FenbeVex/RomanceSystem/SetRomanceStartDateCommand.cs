/*
 * Moves a character's date conversation into the started state. It first stamps the romance
 * cooldown at one past the current time, then applies an in-game transaction on the character's
 * relationship points with a minimum value of 1. Unlike the call-to-date and collect commands, it
 * leaves the character's availability as it is.
 */
using FenbeVex.Game.Characters;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class SetRomanceStartDateCommand : Command
    {
        [Inject]
        CharactersModel charactersModel;

        [Inject]
        IResourceUtils resUtils;

        [Inject]
        ITimeProvider timeProvider;

        CharacterConfig character;
        string id;

        public SetRomanceStartDateCommand(CharacterConfig character, string id)
        {
            this.character = character;
            this.id = id;
        }

        public override CommandResult Execute()
        {
            // If the provider reports 2000, the stored cooldown timestamp is 2001.
            var dateStamp = timeProvider.Timestamp + 1;
            charactersModel.SetRomanceCoolDownTimeStamp(character.id, dateStamp);

            GameResourceTransaction transaction = new GameResourceTransaction();
            transaction.resource = character.relationShipPoints;
            transaction.minValue = 1;
            resUtils.ApplyTransaction(transaction, TransactionBatchType.InGame);

            // Availability is not changed here, so it keeps whatever value the call-to-date
            // command set.
            charactersModel.SetRomanceConversationState(character.id, id, RomanceDateConversationState.StartDate);

            return new CommandResult(true, true);
        }

    }
}
