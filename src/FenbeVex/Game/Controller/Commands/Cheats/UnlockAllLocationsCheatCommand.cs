/*
 * Cheat that walks every configured location, purchases it and sets it to Unlocked and shown with
 * a "Purchased!" message. It then updates the "UnlockMapButton" and "UnlockDecorateButton"
 * checkpoints with a value of 0 and records the cheat by class name.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;

namespace FenbeVex.Game.Controller.Commands.Cheats
{
    public class UnlockAllLocationsCheatCommand : CheatCommand
    {

        [Inject]
        private LocationModel locationModel;

        [Inject]
        private LocationConfigCollection locationConfig;

        [Inject]
        private ICheckpointModel checkpoints;

        public UnlockAllLocationsCheatCommand() : base()
        {
        }

        public override CommandResult Execute()
        {
            foreach (var location in locationConfig.locations)
            {
                // Each location is purchased first and then its state is changed.
                locationModel.PurchaseLocation(location.id);
                locationModel.ChangeLocationState(location, LocationState.Unlocked, LocationVisibilityState.Show, "Purchased!");
            }
            checkpoints.Update("UnlockMapButton", 0);
            checkpoints.Update("UnlockDecorateButton", 0);
            base.Execute();
            return new CommandResult(true, true);
        }
    }
}
