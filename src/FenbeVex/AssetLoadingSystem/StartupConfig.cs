using System;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// One server setup read from startupConfig.json: backend, social and OTA addresses.
    /// </summary>
    [Serializable]
    public class StartupConfig
    {
        public string name;
        public string serverUrl;
        public string socialServerUrl;
        public string FacebookAppId;
        public bool otaEnabled;
        public bool otaDebug;
        public string otaUrl;
        public string otaAssetsUrl;
        public string[] TipMessages;

        /// <summary>
        /// The first config of startupConfig.json, set when the file is read.
        /// </summary>
        public static StartupConfig LiveStartupConfig { get; set; }

        /// <summary>
        /// "b_location_street.bundle" shows as "location_street".
        /// </summary>
        public string GetBundleDisplayName(string bundleName, ILogger logger)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                logger.LogWarning("StartupConfig", "empty bundle name");
                return string.Empty;
            }
            string result = bundleName.StartsWith(AssetsLoadingConsts.BUNDLE_PREF) ? bundleName.Substring(AssetsLoadingConsts.BUNDLE_PREF.Length) : bundleName;
            return result.EndsWith(AssetsLoadingConsts.BUNDLE_EXTENTION) ? result.Substring(0, result.Length - AssetsLoadingConsts.BUNDLE_EXTENTION.Length) : result;
        }
    }
}
