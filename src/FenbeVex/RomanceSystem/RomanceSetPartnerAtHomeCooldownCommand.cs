/*
 * A command that stores the constructor value directly in PartnerAtHomeCooldownTimestamp. No
 * current time is added to it, so the value is used as an absolute timestamp.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceSetPartnerAtHomeCooldownCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private int cooldown;

        public RomanceSetPartnerAtHomeCooldownCommand(int cooldown)
        {
            this.cooldown = cooldown;
        }

        public override CommandResult Execute()
        {
            romanceModel.PartnerAtHomeCooldownTimestamp = cooldown;
            return new CommandResult(true, true);
        }
    }
}
