using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// A loaded bundle and the kind of assets it holds.
    /// </summary>
    public class AssetBundleRef
    {
        public AssetBundle assetBundle;
        public MZAssetFileType fileType;
    }
}
