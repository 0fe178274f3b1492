namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// otaconfig.json: the newest asset version, the lowest app version that may use it, and bundles left out of OTA.
    /// </summary>
    public class OTAConfig
    {
        public MZVersion version;
        public string minCodeVersionNumber;
        public bool otaEnabled;
        public string[] ignoredBundleNames;
    }
}
