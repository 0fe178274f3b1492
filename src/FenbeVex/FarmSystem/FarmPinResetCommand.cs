/*
 * Replaces the pin's state with a new FarmPinStateData, whose start time defaults to 0 (not
 * started). It overwrites any existing entry rather than failing.
 */
using Hollywood.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.FarmSystem
{
    public class FarmPinResetCommand : Command
    {
        [Inject]
        private GlobalModel globalModel;

        private string id;

        public FarmPinResetCommand(string id)
        {
            this.id = id;
        }

        public override bool ShouldFlush => true;

        public override CommandResult Execute()
        {
            var states = this.globalModel.farmPinStates.states;
            states[this.id] = new FarmPinStateData();

            return Command.Success;
        }
    }
}
