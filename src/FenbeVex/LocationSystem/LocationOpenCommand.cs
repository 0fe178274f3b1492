/*
 * Command that marks one location as opened in the location model. ExecutionErrors reports an
 * error when the location id is already opened, and Execute adds the id to the opened set.
 * ShouldFlush is true.
 */
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.LocationSystem
{
    public class LocationOpenCommand : Command
    {
        [Inject]
        private LocationModel locationModel;
        
        private LocationConfig locationConfig;
        
        /// <summary>
        /// The config is fixed at construction. The model is injected, so injection must happen
        /// before ExecutionErrors or Execute run.
        /// </summary>
        public LocationOpenCommand(LocationConfig locationConfig)
        {
            this.locationConfig = locationConfig;
        }

        public override CommandError[] ExecutionErrors => GetErrors();
        
        public override CommandResult Execute()
        {
            locationModel.OpenLocation(locationConfig.id);

            return new CommandResult(true, true);
        }

        public override bool ShouldFlush => true;

        private CommandError[] GetErrors()
        {
            if (locationModel.LocationOpened(locationConfig.id))
            {
                return new []
                {
                    new CommandError("Location Id " + locationConfig.id + " is already opened")
                };
            }

            return new CommandError[]{};
        }
    }
}
