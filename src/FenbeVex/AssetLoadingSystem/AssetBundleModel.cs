using System.Collections.Generic;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// The state of the bundle update and loading: the bundle lists and OTA configs, and the loaded bundles.
    /// </summary>
    public class AssetBundleModel : IModel
    {
        public Dictionary<string, AssetBundleRef> dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
        public bool otaEnabled;
        public bool newAssetVersionAvailable;
        public MZVersion minCodeVersion;
        public OTAConfig cachedOtaConfig;
        public OTAConfig serverOtaConfig;
        public MZAssets DefaultMZAssets;
        public MZAssets CachedMZAssets;
        public MZAssets ServerMZAssets;

        /// <summary>
        /// The list the bundles are loaded by: the cached one when OTA keeps one, else the one shipped with the app.
        /// </summary>
        public MZAssets UsingMZAssets
        {
            get { return CachedMZAssets ?? DefaultMZAssets; }
        }
    }
}
