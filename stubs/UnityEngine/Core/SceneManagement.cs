// Stand-in for the engine's scene management: a scene's objects come from the builder that the start
// registered for it; a scene with no builder (a location) holds what its bundle entry describes (else it loads
// empty). Loads happen on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public int buildIndex = -1;
        public int handle;
        public bool isLoaded;
    }

    public partial struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        /// <summary>
        /// The path is always built from the name under Assets/Scenes; Unity gives the scene's real
        /// asset path.
        /// </summary>
        public string path { get { return data == null ? null : "Assets/Scenes/" + data.name + ".unity"; } }
        public int buildIndex { get { return data?.buildIndex ?? -1; } }
        public int handle { get { return data?.handle ?? 0; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public bool IsValid() { return data != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return EngineHost.LiveObjects().Where(o => o.sceneData == d && o.transform.parent == null).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> results) { results.Clear(); results.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public bool Equals(Scene other) { return data == other.data; }
        public override bool Equals(object o) { return o is Scene && Equals((Scene)o); }
        public override int GetHashCode() { return handle; }
    }

    public static partial class SceneManager
    {
        static readonly Dictionary<int, KeyValuePair<string, Action>> registry = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Action> pending = new List<Action>();
        static SceneData active;
        static int nextHandle;
        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", handle = -1, isLoaded = true };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return registry.Count; } }

        internal static void Register(int index, string name, Action build) { registry[index] = new KeyValuePair<string, Action>(name, build); }

        internal static void ResetAll()
        {
            loaded.Clear(); pending.Clear(); active = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        internal static SceneData ActiveSceneData()
        {
            if (active == null)
            {
                active = new SceneData { name = "Untitled", handle = ++nextHandle, isLoaded = true };
                loaded.Add(active);
            }
            return active;
        }

        internal static void ProcessPending()
        {
            var now = pending.ToList();
            pending.Clear();
            foreach (var a in now) a();
        }

        public static Scene GetActiveScene() { return new Scene(ActiveSceneData()); }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.isLoaded) return false;
            if (scene.data == active) return true;
            var old = active;
            active = scene.data;
            activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        /// <summary>
        /// This matches the name only; Unity also accepts the scene's path here.
        /// </summary>
        public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.name == name)); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(loaded.FirstOrDefault(s => s.buildIndex == index)); }

        public static void LoadScene(int index) { LoadScene(index, LoadSceneMode.Single); }
        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int index, LoadSceneMode mode) { Queue(IndexOf(index), mode, new AsyncOperation()); }
        public static void LoadScene(string name, LoadSceneMode mode) { Queue(IndexOf(name), mode, new AsyncOperation()); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(index, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode) { var op = new AsyncOperation(); Queue(IndexOf(index), mode, op); return op; }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { var op = new AsyncOperation(); Queue(IndexOf(name), mode, op); return op; }

        static KeyValuePair<int, string> IndexOf(int index)
        {
            if (!registry.ContainsKey(index)) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
            return new KeyValuePair<int, string>(index, registry[index].Key);
        }
        static KeyValuePair<int, string> IndexOf(string name)
        {
            var found = registry.Where(r => r.Value.Key == name || name.EndsWith("/" + r.Value.Key)).Select(r => (int?)r.Key).FirstOrDefault();
            return new KeyValuePair<int, string>(found ?? -1, name);
        }

        static void Queue(KeyValuePair<int, string> scene, LoadSceneMode mode, AsyncOperation op)
        {
            op.progress = 0.1f;
            Action load = null;
            load = () =>
            {
                if (!op.allowSceneActivation) { op.progress = 0.9f; pending.Add(load); return; }
                Load(scene.Key, scene.Value, mode);
                op.Complete();
            };
            pending.Add(load);
        }

        static void Load(int index, string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineHost.LiveObjects().Where(o => o.transform.parent == null && o.sceneData != DontDestroyScene).ToList())
                    EngineHost.DestroyNow(go);
                foreach (var s in loaded.ToList()) { loaded.Remove(s); s.isLoaded = false; sceneUnloaded?.Invoke(new Scene(s)); }
                active = null;
            }
            var data = new SceneData { name = name, buildIndex = index, handle = ++nextHandle };
            loaded.Add(data);
            var roots = new List<GameObject>();
            EngineHost.buildingScene = data;
            EngineHost.BuildDepth++;
            try
            {
                KeyValuePair<string, Action> entry;
                if (registry.TryGetValue(index, out entry)) entry.Value();
                else AssetBundle.BuildScene(name, data);
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { EngineHost.BuildDepth--; EngineHost.buildingScene = null; }
            data.isLoaded = true;
            Time.levelLoadTime = Time.time;
            // Each load is logged here; Unity writes no such message.
            Debug.Log("Scene loaded: " + name + " (" + mode + ")");
            var old = active;
            if (mode == LoadSceneMode.Single || active == null) active = data;
            foreach (var go in EngineHost.LiveObjects().Where(o => o.sceneData == data && o.transform.parent == null).ToList()) go.Activate(new Scene(data));
            sceneLoaded?.Invoke(new Scene(data), mode);
            if (active != old) activeSceneChanged?.Invoke(new Scene(old), new Scene(active));
        }

        public static AsyncOperation UnloadSceneAsync(string name) { return Unload(loaded.FirstOrDefault(s => s.name == name)); }
        public static AsyncOperation UnloadSceneAsync(int index) { return Unload(loaded.FirstOrDefault(s => s.buildIndex == index)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Unload(scene.data); }
        /// <summary>
        /// This always returns true and only queues the unload for the next frame; Unity's
        /// UnloadScene unloads at once.
        /// </summary>
        public static bool UnloadScene(string name) { Unload(loaded.FirstOrDefault(s => s.name == name)); return true; }
        public static bool UnloadScene(Scene scene) { Unload(scene.data); return true; }

        static AsyncOperation Unload(SceneData data)
        {
            var op = new AsyncOperation();
            if (data == null) { op.Complete(); return op; }
            // Any loaded scene can be unloaded here, the last one too, which leaves no active
            // scene until GetActiveScene makes an empty one; Unity refuses to unload the last
            // loaded scene.
            pending.Add(() =>
            {
                foreach (var go in EngineHost.LiveObjects().Where(o => o.sceneData == data && o.transform.parent == null).ToList()) EngineHost.DestroyNow(go);
                loaded.Remove(data);
                data.isLoaded = false;
                if (active == data) active = loaded.FirstOrDefault();
                sceneUnloaded?.Invoke(new Scene(data));
                op.Complete();
            });
            return op;
        }
    }
}
