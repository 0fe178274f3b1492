/*
 * A command that costs one energy per date-preparation pin. ExecutionErrors returns a resource
 * error whenever the current energy is below the cost. Execute applies a single in-game
 * transaction that subtracts the cost.
 */
using FenbeVex.Enums;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using Hollywood.Configs;

namespace FenbeVex.RomanceSystem
{
    public class DatePreparationRomancePinCommand : Command
    {
        /// <summary>
        /// With 1 energy, GetErrors reports no error and Execute leaves 0. With 0 energy, one
        /// ResourceError is returned.
        /// </summary>
        private const int EnergyCost = 1;
        
        [Inject]
        private Config config;

        [Inject]
        private IResourceUtils resourceUtils;
        
        /// <summary>
        /// Recomputed on every read, so it reflects the current energy balance.
        /// </summary>
        public override CommandError[] ExecutionErrors => GetErrors();

        public override CommandResult Execute()
        {
            var transactionBatch = new TransactionBatch()
            {
                transaction = new[]
                {
                    GameResourceEnum.Energy.ToTransaction(config.GameResources, -EnergyCost)
                },
                type = TransactionBatchType.InGame
            };
            
            resourceUtils.ApplyTransactions(transactionBatch);
            return Command.Success;
        }
        
        private CommandError[] GetErrors()
        {
            var resourceValue = resourceUtils.GetValue(GameResourceEnum.Energy);

            if (resourceValue >= EnergyCost)
            {
                return Command.NoErrors;
            }
            
            // The error carries the energy resource config, the required amount and an empty
            // string.
            return new[]
            {
                new ResourceError(GameResourceEnum.Energy.ResourceEnumToConfig(config.GameResources), EnergyCost, string.Empty)
            };
        }
    }
}
