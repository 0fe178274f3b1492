/*
 * Points the generic config collection at Data/FarmPins, and farm code fetches entries from it by
 * pin id through GetConfig.
 */
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Core.Utilities.Bridge;

namespace FenbeVex.FarmSystem
{
    public class FarmPinConfigCollection : ConfigCollection<FarmPinConfig>, IFarmPinConfigCollection
    {
        public override string Path => "Data/FarmPins";
    }
}
