/*
 * Pays Diamonds to end the romance cooldown early. The price is the game config's time-skip price
 * for the seconds left until CooldownTimestamp, negated into a Diamonds transaction. Execute
 * applies it as an in-game batch and then sets CooldownTimestamp to 0. After that,
 * IfCharacterHasCooldownTimeLeftCondition sees no time left.
 */
using Hollywood.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceSkipCooldownTimeCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        [FenbeVex.IoC.Inject]
        private Config config;

        [FenbeVex.IoC.Inject]
        private IResourceUtils resourceUtils;

        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;

        public RomanceSkipCooldownTimeCommand()
        {
        }

        public override CommandResult Execute()
        {
            var costTransaction = GetTransaction();
            if (costTransaction == null)
            {
                return new CommandResult(false);
            }

            resourceUtils.ApplyTransaction(costTransaction, TransactionBatchType.InGame);
            romanceModel.CooldownTimestamp = 0;
            return new CommandResult(true, true);
        }

        private GameResourceTransaction GetTransaction()
        {
            // Example: a cooldown of 2000 at time 1700 passes 300 seconds to GetTimeSkipPrice. A
            // returned price of 5 becomes a minValue of -5.
            int timeLeft = romanceModel.CooldownTimestamp - timeProvider.Timestamp;
            int costAmount = -config.Game.GetTimeSkipPrice(timeLeft);
            var gameResource = config.GameResources.GetGameResource(Enums.GameResourceEnum.Diamonds);
            var costTransaction = new GameResourceTransaction()
            {
                minValue = costAmount,
                resource = gameResource
            };
            return costTransaction;
        }
    }
}
