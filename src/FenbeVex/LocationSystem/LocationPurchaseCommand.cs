/*
 * Command that buys a location by applying a GameLocationTransaction for its config through the
 * resource utilities as an in-game batch. It does not write to the location model itself. The
 * model is read only to report an error when the location id is already in the purchased list.
 */
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.LocationSystem
{
    public class LocationPurchaseCommand : Command
    {
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private IResourceUtils resUtils;

        private LocationConfig locationConfig;
        
        public LocationPurchaseCommand(LocationConfig locationConfig)
        {
            this.locationConfig = locationConfig;
        }

        public override CommandResult Execute()
        {
            resUtils.ApplyTransaction(new GameLocationTransaction(locationConfig), TransactionBatchType.InGame);

            return new CommandResult(true, true);
        }

        /// <summary>
        /// Computed on every read, so it reflects purchases recorded after the command was built.
        /// </summary>
        public override CommandError[] ExecutionErrors
        {
            get
            {
                if (locationModel.LocationPurchased(locationConfig.id))
                {
                    return new[]
                    {
                        new CommandError("Location Id " + locationConfig.id + " is already purchased")
                    };
                }
                
                return new CommandError[]{};
            }
        }
    }
}
