/*
 * Loads assets from Unity's Resources folders and instantiates prefabs located by a type's
 * namespace and name. A requested interface is first resolved to the concrete type registered
 * through MapInterface. If pooling is asked for, an inactive pooled instance is reused. Otherwise
 * the prefab at namespace-path/TypeName is loaded, checked for that component and cloned under the
 * given parent. Scene loads run in a coroutine that loads additively and activates the new scene;
 * the async asset loaders here complete synchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using FenbeVex.AssetLoadingSystem;

namespace FenbeVex.ResourcesEngine
{
    public class ResourceManager : Injectable, IResourceManager
    {
        [Inject]
        private ILogger logger;

        /// <summary>
        /// Pairs of component type and instance; an entry counts as free whenever its GameObject is
        /// inactive in the hierarchy.
        /// </summary>
        private List<KeyValuePair<Type, GameObject>> objectPool;
        /// <summary>
        /// Interface to concrete type, filled by MapInterface and read when instantiating.
        /// </summary>
        private IDictionary<Type, Type> interfaceToResourceMapping;
        /// <summary>
        /// Keyed by atlas path; written by CacheAtalas and read by LoadSpriteAtlasFromCache.
        /// </summary>
        private IDictionary<string, Sprite[]> spriteAtlasCache;


        /// <summary>
        /// Creates the pool, the interface map and the atlas cache.
        /// </summary>
        public ResourceManager()
        {
            objectPool = new List<KeyValuePair<Type, GameObject>>();
            interfaceToResourceMapping = new Dictionary<Type, Type>();
            spriteAtlasCache = new Dictionary<string, Sprite[]>();
        }

        /// <summary>
        /// This overload runs the default constructor first, so the pool, the interface map and
        /// the atlas cache are created as well.
        /// </summary>
        public ResourceManager(ILogger logger) : this()
        {
            this.logger = logger;
        }

        /// <summary>
        /// Base loads come from Resources only, so no asset bundle is used.
        /// </summary>
        public virtual bool UsingAssetBundle {
            get { return false; }
        }

        /// <summary>
        /// Nothing to preload in the base version; yields once.
        /// </summary>
        public virtual IEnumerator PreloadBundles(IEnumerable<string> bundleNames)
        {
            yield return null;
        }

        public virtual T LoadAsInterface<T>() where T : class, FenbeVex.Utilities.IMonoBehaviour
        {
            Type type = typeof(T);
            Vector3 origPos;
            // Loads with no parent and discards the prefab's original position.
            Component component = LoadAndInstantiate(type, null, out origPos);
            return component.GetComponent<T>();
        }

        public virtual AssetInfo GetAssetInfo(string assetName)
        {
            return null;
        }

        public virtual T Load<T>() where T : UnityEngine.Object
        {
            // The path comes from the type, e.g. a type Foo.Bar.Icon loads "Foo/Bar/Icon"; a type
            // with no namespace has a null Namespace, so Replace throws.
            string dir = typeof(T).Namespace.Replace(".", "/");
            string path = dir + "/" + typeof(T).Name;
            return Load<T>(path);
        }

        public virtual void UnloadAllChracters()
        {
        }

        public virtual T Load<T>(string path) where T : UnityEngine.Object
        {
            T asset = (T)null;

            // force unity load asset
            asset = Resources.Load<T>(path);

            return asset;
        }

        /// <summary>
        /// Base versions ignore the supplied asset objects and load by path.
        /// </summary>
        protected virtual T Load<T>(string path, UnityEngine.Object[] assetObjects) where T : UnityEngine.Object
        {
            return Load<T>(path);
        }

        protected virtual T[] LoadAll<T>(string path, UnityEngine.Object[] assetObjects) where T : UnityEngine.Object
        {
            return LoadAll<T>(path);
        }

        public virtual T[] LoadAll<T>(string path, bool includeSubDirs = false) where T : UnityEngine.Object
        {
            // includeSubDirs is ignored in this base version.
            return Resources.LoadAll<T>(path);
        }

        public virtual void LoadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            // Loads synchronously, so the callback runs before this method returns.
            T asset = Load<T>(path);
            callback.Dispatch(asset);
        }

        public virtual void LoadAllAsync<T>(string path, System.Action<T[]> callback, bool includeSubDirs = false) where T : UnityEngine.Object
        {
            T[] assets = LoadAll<T>(path);
            callback.Dispatch(assets);
        }

        public IEnumerator LoadScene(string sceneName, Action<bool> completeAction)
        {
            // Starts the load through CoroutineExecutor and yields its coroutine, so an enclosing
            // coroutine can wait on it.
            yield return CoroutineExecutor.StartCoroutine(LoadSceneCoroutine(sceneName, completeAction), null).coroutine;
        }

        protected virtual IEnumerator LoadSceneCoroutine(string sceneName, Action<bool> completeAction)
        {
            UnloadUnusedAssets();

            // Additive mode keeps scenes already open; the scene is only loaded on the next frame,
            // hence the yield before it can be made active.
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);

            yield return null;

            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));

            // Always reports true; this path has no failure case.
            completeAction.Dispatch(true);
        }

        protected AsyncOperation async;

        protected virtual IEnumerator LoadSceneCoroutineAsync(string sceneName, Action<bool> completeAction)
        {
            UnloadUnusedAssets();

            // Polled once per frame below, logging each wait, before the scene is activated and
            // true is reported.
            async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            while (!async.isDone)
            {
                logger.Log("WAIT");
                yield return null;
            }
                

            if (async != null)
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            }

            completeAction.Dispatch(true);
        }

        public virtual void UnloadUnusedAssets()
        {

            // force unity unload asset

            Resources.UnloadUnusedAssets();
            // Unloads unreferenced assets and then forces a full managed collection; both
            // scene-load coroutines here begin with this call.
            System.GC.Collect();
        }

        protected T GetPrefab<T>(string path) where T : Component
        {
            GameObject result = GetPrefab(typeof(T), path);
            return result.GetComponent<T>();
        }

        protected GameObject GetPrefab(Type type, string path)
        {
            string prefabName = type.Name;
            // E.g. type Icon under path "Foo/Bar" gives "Foo/Bar/Icon"; a missing prefab is logged
            // and null is returned rather than thrown.
            string prefabPath = path + "/" + prefabName;

            GameObject prefab = Load<GameObject>(prefabPath);

            if (prefab == null)
            {
                logger.LogError("Prefab is null: " + prefabPath, null);
            }

            return prefab;
        }

        public T LoadAndInstantiate<T>(Transform parent, bool usePool = false) where T : class, FenbeVex.Utilities.IMonoBehaviour
        {
            Type type = typeof(T);
            Vector3 origPos;
            return LoadAndInstantiate(type, parent, out origPos, usePool).GetComponent<T>();
        }

        // Load from resource and spawn a component of that with parenting
        public Component LoadAndInstantiate(Type type, Transform parent, out Vector3 originalPos, bool usePool = false)
        {
            // An interface is replaced by the class registered through MapInterface, which then
            // drives both the pool match and the prefab path; an unmapped interface throws.
            if (type.IsInterface)
            {
                Type mappedType;
                if (!interfaceToResourceMapping.TryGetValue(type, out mappedType))
                {
                    throw new Exception("Mapping for interface " + type.Name + " is no yet done in ResourceManager");
                }
                type = mappedType;
            }

            if (usePool)
            {
                // Linear scan: the first pooled object of exactly this type that is inactive in
                // the hierarchy is reparented, activated and returned. Destroyed objects compare
                // equal to null in Unity, so they are skipped but stay in the list.
                foreach (var oi in objectPool)
                {
                    GameObject obj = oi.Value;
                    if (obj != null && type.Equals(oi.Key) && !obj.activeInHierarchy)
                    {
                        obj.transform.SetParent(parent, false);
                        obj.gameObject.SetActive(true);
                        // Reused objects report Vector3.zero, not the prefab's position.
                        originalPos = Vector3.zero;
                        return obj.GetComponent(type);
                    }
                }
            }

            string path = type.Namespace.Replace(".", "/");
            GameObject prefab = GetPrefab(type, path);
            if (prefab == null)
            {
                throw new Exception("Prefab not found at " + path + "/" + type.Name);
            }

            Component component = prefab.GetComponent(type);
            if (component == null)
            {
                throw new Exception(string.Format("Script {0} was not present on prefab {1}", type.Name, path));
            }

            // Reported from the prefab, not the clone.
            originalPos = prefab.transform.localPosition;

            // Cloning a component clones its whole GameObject; worldPositionStays false keeps the
            // prefab's local transform values under the new parent.
            Component obj_ = GameObject.Instantiate(component, parent, false);

            Component scriptAttachment = (null != obj_) ? obj_.GetComponent(type) : obj_.GetComponent(type);
            // Only instances created with usePool join the pool; others are never reused.
            if (usePool && scriptAttachment != null)
            {
                KeyValuePair<Type, GameObject> idOb = new KeyValuePair<Type, GameObject>(type, scriptAttachment.gameObject);
                objectPool.Add(idOb);
            }

            return scriptAttachment;
        }

        public void MapInterface<InterfaceName, ClassName>() where ClassName: InterfaceName
        {
            Type interfaceType = typeof(InterfaceName);
            // Dictionary.Add throws if the interface is already mapped, so each interface can be
            // mapped only once.
            interfaceToResourceMapping.Add(interfaceType, typeof(ClassName));
        }

        public Type GetMappedClass<InterfaceName>()
        {
            Type mappedClass;
            Type interfaceType = typeof(InterfaceName);
            // Yields null for an unmapped interface instead of throwing.
            interfaceToResourceMapping.TryGetValue(interfaceType, out mappedClass);
            return mappedClass;
        }

        /// <summary>
        /// Base GUID, atlas and asset lookups return null.
        /// </summary>
        public virtual T LoadByGUID<T>(string guid) where T : UnityEngine.Object
        {
            return null;
        }

        public virtual void Dispose()
        {
        }

        protected void CacheAtalas(string atlasPath, Sprite[] sprites)
        {
            // A path that is already cached throws on Add.
            spriteAtlasCache.Add(atlasPath, sprites);
        }

        protected Sprite[] LoadSpriteAtlasFromCache(string atlasPath)
        {
            Sprite[] sprites;
            // Null when the atlas path has not been cached.
            spriteAtlasCache.TryGetValue(atlasPath, out sprites);
            return sprites;
        }

        public virtual UnityEngine.Sprite LoadSpriteFromAtlas(string path)
        {
            return null;
        }

        public static Sprite GetSpriteFromAtlas(string path)
        {
            return null;
        }

        public virtual T LoadAsset<T>(string path) where T : UnityEngine.Object 
        {
            return null;
        }
    }
}
