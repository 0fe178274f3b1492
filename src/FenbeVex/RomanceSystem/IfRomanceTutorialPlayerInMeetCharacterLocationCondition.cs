/*
 * True when the location model's current location id equals the meet location id taken from the
 * tutorial config.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTutorialPlayerInMeetCharacterLocationCondition : RomanceCondition
    {
        [Inject]
        private LocationModel currentLocation;

        protected override string info
        {
            get
            {
                return "Player in meet character location";
            }
        }

        protected override bool OnCheck()
        {
            return this.currentLocation.CurrentLocationId == this.model.TutorialModel.Config.meetLocation.id;
        }
    }
}
