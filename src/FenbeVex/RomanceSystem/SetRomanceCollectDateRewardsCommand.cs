/*
 * Marks a character's date conversation as collected. It sets the romance cooldown to one past the
 * current timestamp, applies an in-game transaction on the character's relationship points with a
 * minimum value of 1, and makes the character available again. This reverses the unavailability
 * set when the date was called, before recording the collected state.
 */
using FenbeVex.Game.Characters;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using Hollywood.Configs;

namespace FenbeVex.RomanceSystem
{
    public class SetRomanceCollectDateRewardsCommand : Command
    {
        [Inject]
        CharactersModel charactersModel;

        [Inject]
        IResourceUtils resUtils;

        [Inject]
        ITimeProvider timeProvider;

        [Inject]
        Config config;

        CharacterConfig character;
        string id;

        public SetRomanceCollectDateRewardsCommand(CharacterConfig character, string id)
        {
            this.character = character;
            this.id = id;
        }


        public override CommandResult Execute()
        {
            // The cooldown is taken from the time provider at execution; a timestamp of 500 yields
            // 501.
            var dateStamp = timeProvider.Timestamp + 1;
            charactersModel.SetRomanceCoolDownTimeStamp(character.id, dateStamp);

            GameResourceTransaction transaction = new GameResourceTransaction();
            transaction.resource = character.relationShipPoints;
            transaction.minValue = 1;
            resUtils.ApplyTransaction(transaction, TransactionBatchType.InGame);

            // Restores availability that the call-to-date command turned off.
            charactersModel.SetIsAvailable(character.id, true);
            charactersModel.SetRomanceConversationState(character.id, id, RomanceDateConversationState.CollectedDate);

            return new CommandResult(true, true);
        }

    }
}
