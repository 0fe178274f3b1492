/*
 * Starts farming for one pin by stamping the current timestamp as its start time. It fails
 * validation only when the pin has no state entry.
 */
using Hollywood.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.FarmSystem
{
    public class FarmPinStartCommand : Command
    {
        [Inject]
        private GlobalModel globalModel;
        
        [Inject]
        private ITimeProvider timeProvider;

        private string id;

        public FarmPinStartCommand(string id)
        {
            this.id = id;
        }

        public override bool ShouldFlush => true;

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

            // From here the farming state times the pin as start time plus the config's duration.
            // A timestamp of 0 would read as not started in the idle state.
            stateData.startTime = this.timeProvider.Timestamp;
            states[this.id] = stateData;

            return Command.Success;
        }
    }
}
