/*
 * Moves a character's date conversation into the call-to-date state. It sets the romance cooldown
 * to one tick past now, applies an in-game resource transaction on the character's relationship
 * points with a minimum value of 1, and marks the character unavailable. The state update comes
 * last, after the cooldown and availability changes.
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
    public class SetRomanceCallToDateCommand : Command
    {
        [Inject]
        CharactersModel charactersModel;

        [Inject]
        IResourceUtils resUtils;

        [Inject]
        ITimeProvider timeProvider;

        CharacterConfig character;
        string id;

        public SetRomanceCallToDateCommand(CharacterConfig character, string id)
        {
            this.character = character;
            this.id = id;
        }

        public override CommandResult Execute()
        {
            // One past the current time; for example, a timestamp of 1000 stores 1001 as the
            // cooldown.
            var dateStamp = timeProvider.Timestamp + 1;
            charactersModel.SetRomanceCoolDownTimeStamp(character.id, dateStamp);

            GameResourceTransaction transaction = new GameResourceTransaction();
            transaction.resource = character.relationShipPoints;
            transaction.minValue = 1;
            resUtils.ApplyTransaction(transaction, TransactionBatchType.InGame);

            // Availability is switched off here and switched back on only when the date's rewards
            // are collected.
            charactersModel.SetIsAvailable(character.id, false);
            charactersModel.SetRomanceConversationState(character.id, id, RomanceDateConversationState.CallToDate);

            return new CommandResult(true, true);
        }
    }
}
