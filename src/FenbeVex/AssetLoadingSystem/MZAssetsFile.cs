namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// One bundle of mzassets.json; url is its download name when it differs from name.
    /// </summary>
    public class MZAssetsFile
    {
        public string name;
        public string hash;
        public long size;
        public string url;
    }
}
