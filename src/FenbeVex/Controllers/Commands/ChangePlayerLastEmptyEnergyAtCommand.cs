/*
 * Command that stores an integer captured at construction as the user's last-empty-energy value,
 * writing it through the injected user data model's setter when executed.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;

namespace FenbeVex.Controllers.Commands
{
    public class ChangePlayerLastEmptyEnergyAtCommand : Command
    {
        [Inject]
        private ITrackingUtilities trackUtils;

        [Inject]
        private UserDataModel userDataModel;

        /// <summary>
        /// Fixed in the constructor, so every run of Execute writes this same value.
        /// </summary>
        private int lastEmptyEnergyAt;

        public ChangePlayerLastEmptyEnergyAtCommand(int value)
        {
            this.lastEmptyEnergyAt = value;
        }

        public override CommandResult Execute()
        {
            userDataModel.SetLastEmptyEnergyAt(lastEmptyEnergyAt);
            return new CommandResult(true, true);
        }
    }
}
