/*
 * Declares the resource manager contract. It loads assets by type, path or GUID and instantiates
 * prefabs behind interfaces with optional pooling. It also maps interfaces to classes, loads
 * scenes and bundles as coroutines, loads asynchronously with callbacks, and unloads assets.
 */
namespace FenbeVex.ResourcesEngine
{
    using AssetLoadingSystem;
    using FenbeVex.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;


    public interface IResourceManager
    {
        T LoadAndInstantiate<T>(Transform parent, bool usePool = false) where T : class, IMonoBehaviour;

        /// <summary>
        /// Returns a Component and passes a position out through origianlPos.
        /// </summary>
        Component LoadAndInstantiate(Type type, Transform parent, out Vector3 origianlPos, bool usePool = false);

        /// <summary>
        /// The where clause makes the compiler reject any ClassName that does not derive from or
        /// implement InterfaceName.
        /// </summary>
        void MapInterface<InterfaceName, ClassName>() where ClassName : InterfaceName;

        Type GetMappedClass<InterfaceName>();
        AssetInfo GetAssetInfo(string assetName);

        T Load<T>() where T : UnityEngine.Object;

        T LoadAsInterface<T>() where T : class, IMonoBehaviour;

        T Load<T>(string path) where T : UnityEngine.Object;

        T LoadByGUID<T>(string guid) where T : UnityEngine.Object;

        T[] LoadAll<T>(string path, bool includeSubDirs = false) where T : UnityEngine.Object;

        Sprite LoadSpriteFromAtlas(string path);

        T LoadAsset<T>(string path) where T : UnityEngine.Object;

        /// <summary>
        /// Returns an IEnumerator to be driven as a Unity coroutine; completeAction takes a bool.
        /// </summary>
        IEnumerator LoadScene(string sceneName, Action<bool> completeAction);

        IEnumerator PreloadBundles(IEnumerable<string> bundleNames);

        void UnloadAllChracters();

        void Dispose();

        bool UsingAssetBundle { get; }

        void UnloadUnusedAssets();

        void LoadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object;

        void LoadAllAsync<T>(string path, Action<T[]> callback, bool includeSubDirs = false) where T : UnityEngine.Object;

    }
}
