/*
 * Resets the romance call time by creating a RandomCallTimeAction, injecting its dependencies and
 * calling Set, then reports success.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class ResetRomanceCallTimeCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;

        public override CommandResult Execute()
        {
            var action = new RandomCallTimeAction();
            action.Inject();
            action.Set();
            return new CommandResult(true, true);
        }
    }
}
