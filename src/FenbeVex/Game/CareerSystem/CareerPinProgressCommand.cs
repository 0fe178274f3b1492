/*
 * Spends one Energy to advance a career job pin. ExecutionErrors requires an Energy value of at
 * least 1. Execute deducts that unit as an in-game transaction and adds 1 to the job config's
 * spent-energy counter in storage.
 */
using Hollywood.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerPinProgressCommand : Command
    {
        [Inject] private Config config;
        [Inject] private IResourceUtils resourceUtils;
        [Inject] private ICareerLocalStorageEntity storage;

        private readonly CareerJobConfig jobConfig;
        
        public CareerPinProgressCommand(CareerJobConfig jobConfig)
        {
            this.jobConfig = jobConfig;
        }

        public override CommandError[] ExecutionErrors
        {
            get { return GetErrors(); }
        }

        public override CommandResult Execute()
        {
            TransactionBatch transactionBatch;
            // The Energy transaction carries -1, so each execution is a one-unit deduction; for
            // example, 3 Energy passes the check and leaves 2.
            transactionBatch = new TransactionBatch { transaction = new[] { GameResourceEnum.Energy.ToTransaction(config.GameResources, -1) }, type = TransactionBatchType.InGame };
            this.resourceUtils.ApplyTransactions(transactionBatch);
            
            this.storage.IncrementJobSpentEnergy(jobConfig, 1);
            
            return Success;
        }

        private CommandError[] GetErrors()
        {
            var value = this.resourceUtils.GetValue(GameResourceEnum.Energy);
            
            // With 0 Energy the result is one ResourceError naming the Energy resource config and
            // the required amount 1.
            if (value >= 1)
                return NoErrors;

            return new ResourceError[]
            {
                new ResourceError(GameResourceEnum.Energy.ResourceEnumToConfig(config.GameResources), 1)
            };
        }
    }
}
