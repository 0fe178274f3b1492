/*
 * Declares the contract for loading asset bundles. Init takes the action that starts the game. The
 * rest covers checks and lookups for loaded bundles and asset info (by guid, name or path),
 * unloading and clearing, and a settable loading error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    public interface IAssetBundleLoadingManager
    {
        void Init(Action startGameAction);
        void UnloadCharacters();
        void UnloadLocations();
        bool IsLoaded(string bundleName);
        AssetBundle GetAssetBundle(string bundleName);
        AssetInfo GetAssetInfoByGuid(string guid);
        IList<AssetInfo> GetAllAssetInfos(string path, bool includeSubDirs);
        AssetInfo GetAssetInfo(string assetName);
        /// <summary>
        /// Returns an IEnumerator, so it can be stepped as a Unity coroutine.
        /// </summary>
        IEnumerator LoadBundleWithDependencies(string bundleName);
        string LoadingError { get; set; }
        void ClearBundles();
    }
}
