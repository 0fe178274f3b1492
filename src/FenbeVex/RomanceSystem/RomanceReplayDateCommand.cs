/*
 * Replays a character's date for a Diamonds cost. Execute rebuilds the date data, keeping only the
 * previous waves, and starts a new date timer. It then clears the date-time-over flag, charges the
 * cost and raises StateChanged. The cost transaction is built from replayCost, and ExecutionErrors
 * rebuilds the same transaction to check it against the resource model.
 */
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceReplayDateCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;

        [FenbeVex.IoC.Inject]
        private IResourceUtils resUtils;
        [FenbeVex.IoC.Inject]
        private LocationModel locationModel;
        [FenbeVex.IoC.Inject]
        private LocationConfigCollection locationConfig;
        [FenbeVex.IoC.Inject]
        private IGameResourceCollection config;
        [FenbeVex.IoC.Inject]
        private IGameResourceModel resourceModel;

        private CharacterConfig character;
        private int replayCost;

        public RomanceReplayDateCommand(CharacterConfig character, int replayCost)
        {
            this.character = character;
            this.replayCost = replayCost;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(character.id);

            // The old data is captured before dateData is replaced, so that its waves can be
            // carried into the new data.
            var previousDateData = characterData.dateData;
            characterData.dateState = RomanceDateState.Date;
            // Every field other than waves and dateTimestamp, including points, starts at the
            // RomanceDateData default. For example, a date replayed at 5000 with a dateTime of 600
            // ends at 5600.
            characterData.dateData = new RomanceDateData
            {
                waves = previousDateData.waves,
                dateTimestamp = timeProvider.Timestamp + romanceModel.Config.dateTime
            };
            characterData.dateTimeWasOver = false;

            ApplyCost();
            romanceModel.StateChanged();
            return new CommandResult(true, true);
        }

        private void ApplyCost()
        {
            var costTransaction = GetTransaction();
            resUtils.ApplyTransaction(costTransaction, TransactionBatchType.InGame);
        }

        private GameResourceTransaction GetTransaction()
        {
            // The price is negated, so a replayCost of 20 becomes a minValue of -20 on the
            // Diamonds resource.
            int costAmount = -replayCost;
            var gameResource = config.GetGameResource(GameResourceEnum.Diamonds);
            var costTransaction = new GameResourceTransaction()
            {
                minValue = costAmount,
                resource = gameResource
            };
            return costTransaction;
        }

        /// <summary>
        /// Each read builds a fresh transaction identical to the one ApplyCost applies, so the
        /// check and the charge use the same amount.
        /// </summary>
        public override CommandError[] ExecutionErrors
        {
            get
            {
                CommandError[] result = new CommandError[] { };
                var costTransaction = GetTransaction();
                result = resUtils.GetApplyTransactionsErrors(costTransaction, resourceModel);
                return result;
            }
        }
    }
}
