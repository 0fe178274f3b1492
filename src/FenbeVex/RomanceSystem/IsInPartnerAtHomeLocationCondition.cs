/*
 * True when the location model's current location id equals the id held in the blackboard
 * variable. That variable is only read here.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;

namespace FenbeVex.RomanceSystem
{
    public class IsInPartnerAtHomeLocationCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<string> savePartnerAtHomeLocationAt;

        [Inject]
        private LocationModel locationModel;

        protected override bool OnCheck()
        {
            string currentLocationId = this.locationModel.CurrentLocationId;

            return currentLocationId == this.savePartnerAtHomeLocationAt.value;
        }
    }
}
