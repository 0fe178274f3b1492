/*
 * Holds the folder names, file names and bundle name prefixes used by the asset-loading code, all
 * as static mutable strings. It maps the running player to a platform folder, builds the
 * StreamingAssets bundle path from it, turns local paths into file URLs and strips the bundle
 * resource folder from asset paths.
 */
using System;
using UnityEngine;
using FenbeVex.Utilities;

namespace FenbeVex.AssetLoadingSystem
{
    public class AssetsLoadingConsts
    {
        public static Platform Platform
        {
            get
            {
                // The running platform's bundle folder; a platform with no bundles of its own uses Android's.
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer: return Platform.iOS;
                    case RuntimePlatform.WebGLPlayer: return Platform.WebGL;
                    case RuntimePlatform.WindowsPlayer: return Platform.StandaloneWindows;
                    default: return Platform.Android;
                }
            }
        }

        public static string GetDefaultMZAssetPath()
        {
            return GetDefaultMZAssetPath(Platform.ToString());
        }

        public static string GetDefaultMZAssetPath(string platform)
        {
            // For Platform.iOS this gives the StreamingAssets path followed by
            // "/iOS/AssetBundles".
            return STREAMING_ASSETS_PATH + "/" + platform + "/" + ASSET_BUNDLE_FOLDER_PATH;
        }


        public static string GetFixedPathForPlatform(string path)
        {
            path = path.Contains("://") ? path : Uri.EscapeUriString("file://" + path);
            return path;
        }


        public static string RemoveAssetBundleResourcePath(string path)
        {
            if (path == null)
                return null;

            // Removes every occurrence, not just a leading one; null input returns null.
            return path.Replace(ASSET_BUNDLE_RESOURCE_PATH, string.Empty);
        }

        public static string STREAMING_ASSETS_PATH = Application.streamingAssetsPath;

        public static string ASSET_BUNDLE_FOLDER_PATH = "AssetBundles";
        public static string MZ_ASSETS_CONFIG = "mzassets.json";
        public static string MZ_OTA_CONFIG = "otaconfig.json";
        public static string BUNDLE_EXTENTION = ".bundle";

        public static string BUNDLE_PREF = "b_";

        public static string LOCATION_BUNDLE_PREF = "b_location_";
        public static string CHARACTER_BUNDLE_PREF = "b_character_";
        public static string IMAGES_BUNDLE_PREF = "b_images_";
        public static string DATA_BUNDLE_PREF = "b_data_";

        /// <summary>
        /// This name also begins with CHARACTER_BUNDLE_PREF.
        /// </summary>
        public static string CHARACTER_PLAYER_BUNDLE_PREF = "b_character_player";
        public static string PLAYER_BUNDLE_PREF = "player";

        public static string START_UP_CONFIG = "startupConfig.json";

        public static string ASSET_BUNDLE_RESOURCE_FOLDER = "AssetBundleResources";

        public static string RESOURCE_PATH = "Assets/HollywoodAssets/Resources";
        /// <summary>
        /// Static fields are set in the order they are written, so this line must stay below
        /// ASSET_BUNDLE_RESOURCE_FOLDER, and START_UP_CONFIG_PATH below STREAMING_ASSETS_PATH, or
        /// they would see null.
        /// </summary>
        public static string ASSET_BUNDLE_RESOURCE_PATH = "Assets/HollywoodAssets/" + ASSET_BUNDLE_RESOURCE_FOLDER;

        public static string START_UP_CONFIG_PATH = STREAMING_ASSETS_PATH;
    }
}
