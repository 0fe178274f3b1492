using System.Collections.Generic;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// mzassets.json: the asset version and the bundles, keyed by bundle name.
    /// </summary>
    public class MZAssets
    {
        public string version;
        public Dictionary<string, MZAssetsFile> files = new Dictionary<string, MZAssetsFile>();

        public string GetHash(string bundleName)
        {
            MZAssetsFile file;
            return files.TryGetValue(bundleName, out file) ? file.hash : null;
        }

        public bool Exist(string bundleName)
        {
            return files.ContainsKey(bundleName);
        }
    }
}
