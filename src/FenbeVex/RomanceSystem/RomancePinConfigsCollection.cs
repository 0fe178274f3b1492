/*
 * Loads the RomancePinConfig list from a JSON asset at a fixed resources path through the
 * JsonConfigsList base.
 */
using FenbeVex.Configs;
using FenbeVex.ResourcesEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinConfigsCollection : JsonConfigsList<RomancePinConfig>, IRomancePinConfigsCollection
    {
        private const string ConfigsPath = "Data/RomanceConfigs/RomancePins";
        protected override string AssetPath => ConfigsPath;
    }
}
