/*
 * A command that writes the constructor flag into the romance model's IsRomancePipEnabled property
 * and reports success. Passing false turns the pip off in the same way.
 */
using FenbeVex.IoC.Commands;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceIconPipEnabledCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private bool value;

        public RomanceIconPipEnabledCommand(bool value)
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
