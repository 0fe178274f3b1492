/*
 * Finishes a running pin early for a diamond price based on the remaining time. ExecutionErrors
 * and Execute both rebuild the transaction from the current state and clock. Validation fails when
 * the pin has no state or the balance cannot cover the price, and Execute applies the charge and
 * marks the pin as done.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.FarmSystem
{
    public class FarmPinSkipCommand : Command
    {
        [Inject]
        private GlobalModel globalModel;

        [Inject]
        private IResourceUtils resourceUtils;
    
        [Inject]
        private ITimeProvider timeProvider;
        
        [Inject]
        private Config config;
        
        [Inject]
        private IFarmPinConfigCollection farmPinConfigCollection;

        private string id;

        public FarmPinSkipCommand(string id)
        {
            this.id = id;
        }

        public override bool ShouldFlush => true;

        public override CommandError[] ExecutionErrors => this.GetErrors();

        public override CommandResult Execute()
        {
            var states = this.globalModel.farmPinStates.states;
            if (!states.TryGetValue(this.id, out var stateData))
            {
                return Command.Fail;
            }

            var transaction = this.GetTransaction();
            if (transaction == null)
            {
                return Command.Fail;
            }
            
            this.resourceUtils.ApplyTransaction(transaction, TransactionBatchType.InGame);

            // A start time of 1 lies far in the past, so start plus duration falls below the
            // current timestamp. The farming state then treats the pin as finished, while the idle
            // state still sees it as started.
            stateData.startTime = 1;
            states[this.id] = stateData;

            return Command.Success;
        }

        private GameResourceTransaction GetTransaction()
        {
            var states = this.globalModel.farmPinStates.states;
            if (!states.TryGetValue(this.id, out var stateData))
            {
                return null;
            }
            
            var config = this.farmPinConfigCollection.GetConfig(this.id);
            // Example: start 1000, duration 600 and now 1300 leave 300. Once the time is up, the
            // result is clamped to 0 rather than going negative.
            var timeLeft = Math.Max(0, stateData.startTime + config.collectTime - this.timeProvider.Timestamp);
            var price = -this.config.Game.GetTimeSkipPrice(timeLeft);
            var resourceConfig = this.config.GameResources.GetGameResource(GameResourceEnum.Diamonds);
            
            var t = new GameResourceTransaction();
            t.minValue = price;
            t.resource = resourceConfig;

            return t;
        }

        private CommandError[] GetErrors()
        {
            var errors = new List<CommandError>();

            var skipTransaction = this.GetTransaction();
            if (skipTransaction == null)
            {
                errors.Add(new CommandError("Transaction is null in FarmPinSkipCommand"));
                return errors.ToArray();
            }
            
            var existingAmmount = this.resourceUtils.GetValue(skipTransaction.resource);
            // Example: a balance of 5 and a transaction Value of -8 give -3, so a ResourceError
            // asks for 3 more.
            if (existingAmmount + skipTransaction.Value < 0) // it means new value will be less than 0 and action inadmissible
            {
                var neededChange = -(existingAmmount + skipTransaction.Value);
                errors.Add(new ResourceError(skipTransaction.resource, neededChange));
            }

            return errors.ToArray();
        }
    }
}
