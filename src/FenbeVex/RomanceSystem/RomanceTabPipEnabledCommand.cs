/*
 * A command that writes the constructor flag into IsRomancePipEnabled and reports success. This is
 * the same property that RomanceIconPipEnabledCommand sets.
 */
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTabPipEnabledCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private bool value;

        public RomanceTabPipEnabledCommand(bool value)
        {
            this.value = value;
        }

        public override CommandResult Execute()
        {
            romanceModel.IsRomancePipEnabled = value;
            return new CommandResult(true, true);
        }
    }
}
