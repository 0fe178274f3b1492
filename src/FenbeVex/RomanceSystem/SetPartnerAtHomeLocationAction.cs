/*
 * Copies the location model's current location id into the blackboard string variable and ends
 * with success at once; later reads see the location as it was when this ran.
 */
using NodeCanvas.Framework;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Set the location where the partner stays at home
    /// </summary>
    public class SetPartnerAtHomeLocationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<string> savePartnerAtHomeLocationAt;

        [Inject]
        private LocationModel locationModel;

        protected override void OnExecute()
        {
            savePartnerAtHomeLocationAt.value = locationModel.CurrentLocationId;
            EndAction(true);
        }
    }
}
