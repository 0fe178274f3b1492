/*
 * Finishes a farming cycle for one pin. It clears the pin's start time in the shared state
 * dictionary back to 0 and applies the configured reward through the resource utilities.
 */
using Hollywood.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.FarmSystem
{
    public class FarmPinCollectCommand : Command
    {
        [Inject]
        private GlobalModel globalModel;

        [Inject]
        private IResourceUtils resourceUtils;

        [Inject]
        private IFarmPinConfigCollection farmPinConfigCollection;

        private string id;

        public FarmPinCollectCommand(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Validation reports an error only when no state entry exists for the id. The config
        /// lookup in Execute is not checked here.
        /// </summary>
        public override CommandError[] ExecutionErrors
        {
            get
            {
                var states = this.globalModel.farmPinStates.states;

                if (!states.ContainsKey(this.id))
                {
                    return new CommandError[] {
                        new CommandError($"FarmPinStartCommand: can't find the pin with id: {this.id}")
                    };
                }

                return Command.NoErrors;
            }
        }

        public override CommandResult Execute()
        {
            var states = this.globalModel.farmPinStates.states;
            if (!states.TryGetValue(this.id, out var stateData))
            {
                return Command.Fail;
            }

            // Zero is the value FarmPinIdleState reads as not started, so on the next pass through
            // the cycle the pin shows as available again.
            stateData.startTime = 0;
            var config = farmPinConfigCollection.GetConfig(this.id);
            resourceUtils.ApplyTransaction(config.rewardResource, TransactionBatchType.InGame);
            states[this.id] = stateData;

            return Command.Success;
        }
    }
}
