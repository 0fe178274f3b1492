/*
 * Serves game assets out of asset bundles held by the injected loading manager. A path or GUID is
 * first looked up as AssetInfo records, each naming a bundle and a path inside it. The asset is
 * then read from that already-loaded bundle and turned into the requested type. Synchronous loads
 * go through GetAssetObjects and then the protected Load or LoadAll. The async variants run
 * coroutines through CoroutineExecutor that wait on AssetBundleRequest and then do the same
 * conversion. Scene loading unloads character and location bundles and loads the scene's bundle
 * with its dependencies before handing over to the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
        /// <summary>
        /// Resource manager variant that routes asset loads through bundles owned by loadingManager
        /// instead of the base class lookups.
        /// </summary>
        public class AssetBundleResourceManager : ResourceManager

        {
                /// <summary>
                /// Resolves asset infos, hands out loaded bundles, loads and unloads bundles, and
                /// holds the LoadingError checked after a scene bundle load.
                /// </summary>
                [Inject]
                private IAssetBundleLoadingManager loadingManager;

                [Inject]
                private ILogger logger;

                /// <summary>
                /// Always true, so callers checking this flag know assets come from bundles.
                /// </summary>
                public override bool UsingAssetBundle { get { return true; } }

                public override void UnloadAllChracters()
                {
                        loadingManager.UnloadCharacters();
                }

                public override AssetInfo GetAssetInfo(string assetName)
                {
                        return loadingManager.GetAssetInfo(assetName);
                }
                /// <summary>
                /// Loads the bundles one at a time, waiting for each bundle and its dependencies
                /// before moving on. An empty sequence finishes at once, and LoadingError is not
                /// inspected here.
                /// </summary>
                public override IEnumerator PreloadBundles(IEnumerable<string> bundleNames)
                {
                        foreach (var bundleName in bundleNames)
                        {
                                var isLoaded = loadingManager.IsLoaded(bundleName);
                                // Bundles that are already loaded are skipped, so calling this
                                // again with the same names does no extra work.
                                if (!isLoaded)
                                {
                                        var loadBundle = loadingManager.LoadBundleWithDependencies(bundleName);
                                        // Yielding the nested coroutine's handle makes this loop
                                        // wait until the bundle has finished loading before the
                                        // next name is taken.
                                        yield return CoroutineExecutor.StartCoroutine(loadBundle).coroutine;
                                }
                        }
                }

                protected override IEnumerator LoadSceneCoroutine(string sceneName, Action<bool> completeAction)
                {
                        // Scene bundle names are built as prefix plus lowercased scene name plus
                        // extension, so "Forest" and "forest" resolve to the same bundle.
                        string bundleName = AssetsLoadingConsts.LOCATION_BUNDLE_PREF +
                                            sceneName.ToLower() +
                                            AssetsLoadingConsts.BUNDLE_EXTENTION;
                        // Characters and locations are unloaded before the new location bundle is
                        // requested, so the previous scene's bundles are not kept loaded alongside
                        // it.
                        loadingManager.UnloadCharacters();
                        loadingManager.UnloadLocations();

                        yield return CoroutineExecutor.StartCoroutine(loadingManager.LoadBundleWithDependencies(bundleName))
                                .coroutine;

                        // The scene is loaded only if the bundle load left no LoadingError and
                        // Unity reports the scene as loadable.
                        bool canLoad = loadingManager.LoadingError == null &&
                                       Application.CanStreamedLevelBeLoaded(sceneName);


                        if (canLoad)
                        {
                                // The base coroutine is awaited through the executor, so this
                                // coroutine ends only after the base load has finished and has
                                // handled completeAction.
                                yield return CoroutineExecutor.StartCoroutine(base.LoadSceneCoroutine(sceneName, completeAction)).coroutine;
                        }
                        else
                        {
                                // The error is reset so the next load does not see this failure,
                                // and completeAction is then called with false.
                                loadingManager.LoadingError = null;
                                logger.Log("AssetBunleResourceManager Error: " + sceneName);
                                completeAction.Dispatch(canLoad);
                        }
                }

                /// <summary>
                /// Loads the main asset of each info from its loaded bundle. Null assets are
                /// skipped, so the result can be shorter than the input, but a bundle that is not
                /// loaded throws.
                /// </summary>
                private UnityEngine.Object[] GetAssetObjects(IList<AssetInfo> assetInfos)
                {
                        List<UnityEngine.Object> assetObjects = new List<UnityEngine.Object>();

                        foreach (var assetInfo in assetInfos)
                        {
                                UnityEngine.AssetBundle assetBundle = loadingManager.GetAssetBundle(assetInfo.bundleName);
                                if (assetBundle != null)
                                {
                                        UnityEngine.Object asset = assetBundle.LoadAsset(assetInfo.assetPathInBundle);
                                        if (asset != null)
                                        {
                                                assetObjects.Add(asset);
                                        }
                                }
                                else
                                {
                                        throw new Exception("Bundle not found: " + assetInfo.bundleName + " : " + assetInfo.assetPathInBundle);
                                }
                        }

                        return assetObjects.ToArray();
                }

                /// <summary>
                /// Like the overload above, but loads the asset with all sub-assets of type T, so
                /// one info can yield several objects, such as every Sprite in a sheet.
                /// </summary>
                private  UnityEngine.Object[] GetAssetObjects<T>(IList<AssetInfo> assetInfos) where T : UnityEngine.Object
                {
                        List<UnityEngine.Object> assetObjects = new List<UnityEngine.Object>();

                        foreach (var assetInfo in assetInfos)
                        {
                                var assetBundle = loadingManager.GetAssetBundle(assetInfo.bundleName);
                                if (assetBundle != null)
                                {
                                        var loadedAssets = assetBundle.LoadAssetWithSubAssets<T>(assetInfo.assetPathInBundle);
                                        assetObjects.AddRange(loadedAssets);
                                }
                                else
                                {
                                        throw new Exception("Bundle not found: " + assetInfo.bundleName + " : " + assetInfo.assetPathInBundle);
                                }
                        }

                        return assetObjects.ToArray();
                }

                /// <summary>
                /// loadAll chooses between every info under path (with subdirectories when
                /// includeSubDirs is set) and a single info for path itself.
                /// </summary>
                private UnityEngine.Object[] GetAssetObjects(string path, bool loadAll, bool includeSubDirs)
                {
                        IList<AssetInfo> assetInfos = null;
                        if (loadAll)
                        {
                                assetInfos = loadingManager.GetAllAssetInfos(path, includeSubDirs);
                        }
                        else
                        {
                                assetInfos = new AssetInfo[]  { loadingManager.GetAssetInfo(path) };
                        }

                        return GetAssetObjects(assetInfos);
                }

                public override T Load<T>(string path)
                {
                        UnityEngine.Object[] assetObjects = GetAssetObjects(path, false, false);

                        var item = Load<T>(path, assetObjects);

                        return item;
                }

                public override T[] LoadAll<T>(string path, bool includeSubDirs = false)
                {
                        UnityEngine.Object[] assetObjects = GetAssetObjects(path, true, includeSubDirs);

                        var items = LoadAll<T>(path, assetObjects);

                        return items;
                }

                public override void LoadAsync<T>(string path, Action<T> callback)
                {
                        CoroutineExecutor.StartCoroutine(LoadAsyncCoroutine(path, callback));
                }

                public override void LoadAllAsync<T>(string path, Action<T[]> callback, bool includeSubDirs = false)
                {
                        CoroutineExecutor.StartCoroutine(LoadAllAsyncCoroutine(path, callback, includeSubDirs));
                }

                /// <summary>
                /// Only the first object is used. A GameObject gives its T component, or the
                /// GameObject itself when it has none. Any other object must already be a T,
                /// otherwise this throws.
                /// </summary>
                protected override T Load<T>(string path, UnityEngine.Object[] assetObjects)
                {
                        T asset = default(T);

                        UnityEngine.Object firstAO = assetObjects.First<UnityEngine.Object>();

                        //Load as GameObject
                        GameObject go = firstAO as GameObject;
                        if (go != null)
                        {
                                asset = go.GetComponent(typeof(T)) as T;

                                //If no such component is found, use the object itself
                                if (asset == null)
                                {
                                        // When T is neither a component on the GameObject nor a
                                        // type the GameObject can be cast to, asset stays null and
                                        // is logged below.
                                        asset = firstAO as T;
                                }
                        }
                        //Load as other Objects
                        else if (firstAO is T)
                        {
                                asset = firstAO as T;
                        }
                        else
                        {
                                string msg = string.Format("The passed asset object is of incorrect type. Required {0}, present {1}",
                                        typeof(T).Name, firstAO.GetType().Name);
                                throw new Exception(msg);
                        }

                        // Reached only from the GameObject branch; the null is logged and returned
                        // rather than thrown.
                        if (asset == null)
                        {
                                logger.Log("Error Loading from Asset Bundle! " + path + "\nPassed assetObjects length " + assetObjects.Length);
                        }

                        return asset;
                }

                /// <summary>
                /// Unlike Load, objects of the wrong type are dropped silently, and a GameObject
                /// contributes only its T component, never itself. For example, three GameObjects
                /// of which one lacks T give a two-element array.
                /// </summary>
                protected override T[] LoadAll<T>(string path, UnityEngine.Object[] assetObjects)
                {
                        List<T> items = new List<T>();

                        foreach (var assetObject in assetObjects)
                        {
                                T asset = default(T);

                                if (assetObject is GameObject)
                                {
                                        asset = (assetObject as GameObject).GetComponent(typeof(T)) as T;
                                }
                                else if (assetObject is T)
                                {
                                        asset = (assetObject as T);
                                }

                                if (asset != null)
                                {
                                        items.Add(asset);
                                }
                        }

                        return items.ToArray();
                }

                /// <summary>
                /// The loop runs once over a single info and waits for the bundle request so the
                /// asset loads across frames. The result then goes through the same Load conversion
                /// before the callback runs.
                /// </summary>
                protected IEnumerator LoadAsyncCoroutine<T>(string path, Action<T> callback) where T : UnityEngine.Object
                {
                        List<UnityEngine.Object> assetObjects = new List<UnityEngine.Object>();

                        AssetInfo[] assetInfos = new AssetInfo[] { loadingManager.GetAssetInfo(path) };
                        foreach (var assetInfo in assetInfos)
                        {
                                UnityEngine.AssetBundle assetBundle = loadingManager.GetAssetBundle(assetInfo.bundleName);

                                //load from bundle
                                if (assetBundle != null)
                                {
                                        AssetBundleRequest abr = assetBundle.LoadAssetAsync(assetInfo.assetPathInBundle);

                                        // Yielding the request suspends the coroutine until Unity
                                        // has finished loading, after which abr.asset is
                                        // available.
                                        yield return abr;

                                        UnityEngine.Object asset = abr.asset;

                                        if (asset != null)
                                        {
                                                assetObjects.Add(asset);
                                        }
                                }
                                else
                                {
                                        throw new Exception("Bundle not found: " + assetInfo.bundleName + " : " + assetInfo.assetPathInBundle);
                                }
                        }

                        // If a bundle is missing, the exception above ends the coroutine and the
                        // callback is never invoked.
                        T result = Load<T>(path, assetObjects.ToArray());
                        callback.Invoke(result);
                }

                /// <summary>
                /// Same flow as LoadAsyncCoroutine, but for every info under path. Each asset is
                /// awaited in turn, not in parallel, and the callback receives the filtered array
                /// from LoadAll.
                /// </summary>
                protected IEnumerator LoadAllAsyncCoroutine<T>(string path, Action<T[]> callback, bool includeSubDirs) where T:UnityEngine.Object
                {
                        List<UnityEngine.Object> assetObjects = new List<UnityEngine.Object>();

                        IList<AssetInfo> assetInfos = loadingManager.GetAllAssetInfos(path, includeSubDirs);
                        foreach (var assetInfo in assetInfos)
                        {
                                UnityEngine.AssetBundle assetBundle = loadingManager.GetAssetBundle(assetInfo.bundleName);
                                if (assetBundle != null)
                                {
                                        AssetBundleRequest abr = assetBundle.LoadAssetAsync(assetInfo.assetPathInBundle);

                                        yield return abr;

                                        UnityEngine.Object asset = abr.asset;

                                        if (asset != null)
                                        {
                                                assetObjects.Add(asset);
                                        }
                                }
                                else
                                {
                                        throw new Exception("Bundle not found: " + assetInfo.bundleName + " : " + assetInfo.assetPathInBundle);
                                }
                        }

                        T[] result = LoadAll<T>(path, assetObjects.ToArray());
                        callback.Invoke(result);
                }

                /// <summary>
                /// A null or empty GUID returns null without any lookup.
                /// </summary>
                public override T LoadByGUID<T>(string guid)
                {
                        if (string.IsNullOrEmpty(guid))
                                return null;

                        AssetInfo assetBundleInfo = loadingManager.GetAssetInfoByGuid(guid);

                        // Sub-assets of T are loaded, so a GUID naming a multi-asset file can
                        // yield several objects, and Load then returns the first.
                        UnityEngine.Object[] assetObjects = GetAssetObjects<T>(new AssetInfo[] { assetBundleInfo });

                        // An empty result is only warned about; Load is still called with the
                        // empty array.
                        if (assetObjects.Length == 0)
                        {
                                logger.LogWarning(GetType().Name, "Item with GUID " + guid + " not found");
                        }

                        // The in-bundle path is passed only so that Load's error log can name the
                        // asset.
                        var result = Load<T>(assetBundleInfo.assetPathInBundle, assetObjects);

                        return result;
                }

                /// <summary>
                /// Base disposal runs first, then every bundle held by loadingManager is cleared.
                /// </summary>
                public override void Dispose()
                {
                        base.Dispose();

                        loadingManager.ClearBundles();
                }

                public override Sprite LoadSpriteFromAtlas(string path)
                {
                        if (string.IsNullOrEmpty(path))
                                return null;

                        // The path must have the form "atlas|sprite", so "ui|icon" gives atlas
                        // "ui" and sprite "icon". A path without '|' makes the nameParts[1] access
                        // throw.
                        var nameParts = path.Split('|');
                        string atlasName = nameParts[0];
                        string spriteName = nameParts[1];

                        // Atlas sprites are cached by atlas name. On a miss, all Sprite sub-assets
                        // are loaded from the bundle and cached, so later lookups in the same
                        // atlas skip the bundle.
                        Sprite[] sprites = LoadSpriteAtlasFromCache(atlasName);

                        if (sprites == null)
                        {
                                var atlasAssetInfo = loadingManager.GetAssetInfo(atlasName);
                                var atlasAssetBundle = loadingManager.GetAssetBundle(atlasAssetInfo.bundleName);

                                if (atlasAssetBundle == null)
                                {
                                        throw new Exception("cannot find asset bundle for: " + atlasName);
                                }

                                sprites = atlasAssetBundle.LoadAssetWithSubAssets<Sprite>(atlasAssetInfo.assetPathInBundle);
                                CacheAtalas(atlasName, sprites);
                        }

                        // Returns the first sprite whose name matches exactly, or null when none
                        // does.
                        return Array.Find(sprites, t => t.name == spriteName);
                }

        /// <summary>
        /// Delegates to Load&lt;T&gt;(path), so it behaves exactly like a single synchronous load.
        /// </summary>
        public override T LoadAsset<T>(string path)
        {
            return Load<T>(path);
        }

    }
}
