/*
 * Delegates entirely to the location model's IsAtHome check.
 */
using ParadoxNotion.Design;
using Hollywood.Configs;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;

namespace FenbeVex.RomanceSystem
{
    public class IsAtHomeCondition : RomanceCondition
    {
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private Config config;

        protected override bool OnCheck()
        {
            return this.locationModel.IsAtHome();
        }
    }
}
