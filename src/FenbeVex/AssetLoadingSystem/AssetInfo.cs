namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// Where an asset lives: its bundle and its path inside it.
    /// </summary>
    public class AssetInfo
    {
        public string bundleName;
        public string assetPathInBundle;
        public string guid;

        public AssetInfo(string bundleName, string assetPathInBundle, string guid)
        {
            this.bundleName = bundleName;
            this.assetPathInBundle = assetPathInBundle;
            this.guid = guid;
        }
    }
}
