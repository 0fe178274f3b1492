// Stand-in only (no engine counterpart): the frame loop that the engine would run. The start and the tests
// register scene builders, load a scene and run frames; it sends the engine's messages, resumes coroutines,
// runs Invoke timers and destroys objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static readonly Queue<Action> mainThreadQueue = new Queue<Action>();
        internal static int BuildDepth;
        internal static SceneData buildingScene;
        static bool inEndOfFrame;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        public static bool IsQuitting { get; private set; }
        public static bool IsPaused { get; private set; }
        public static IEnumerable<GameObject> AllObjects { get { return LiveObjects(); } }

        public static void RegisterScene(int buildIndex, string name, Action build) { SceneManager.Register(buildIndex, name, build); }

        public static void Start(int sceneIndex = 0) { SceneManager.LoadScene(sceneIndex); Step(); }

        // Runs code on the frame loop's thread at the start of the next frame (for callbacks from other threads).
        public static void RunOnMainThread(Action action) { lock (mainThreadQueue) mainThreadQueue.Enqueue(action); }

        public static void Step()
        {
            if (IsQuitting) return;
            lock (mainThreadQueue) while (mainThreadQueue.Count > 0) Safe(mainThreadQueue.Dequeue());
            SceneManager.ProcessPending();
            foreach (var inv in invokes.Where(i => Time.time >= i.at).ToList())
            {
                if (inv.owner == null) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                CallMessage(inv.owner, inv.method);
            }
            var behaviours = Behaviours();
            foreach (var b in behaviours) if (!b.started && Runs(b)) { b.started = true; CallMessage(b, "Start"); }
            foreach (var b in behaviours) if (b.started && Runs(b)) CallMessage(b, "Update");
            ResumeCoroutines(false);
            Animator.running.RemoveAll(a => a.IsDestroyedObject);
            foreach (var a in Animator.running.ToList()) a.Tick(Time.deltaTime);
            foreach (var b in behaviours) if (b.started && Runs(b)) CallMessage(b, "LateUpdate");
            inEndOfFrame = true;
            ResumeCoroutines(true);
            inEndOfFrame = false;
            foreach (var d in destroyQueue.Where(d => d.Key <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Value);
            }
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += StandInSettings.FrameStep;
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !IsQuitting; i++) Step(); }
        public static void RunSeconds(float seconds) { var end = Time.unscaledTime + seconds; while (Time.unscaledTime < end && !IsQuitting) Step(); }
        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames && !IsQuitting; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        public static void Pause(bool paused)
        {
            IsPaused = paused;
            foreach (var b in Behaviours()) CallMessage(b, "OnApplicationPause", paused);
            foreach (var b in Behaviours()) CallMessage(b, "OnApplicationFocus", !paused);
        }

        public static void Quit()
        {
            if (IsQuitting) return;
            // Only OnApplicationQuit is sent, and objects stay alive; the engine then also
            // destroys every object, so OnDisable and OnDestroy run, and no such messages run
            // here.
            foreach (var b in Behaviours()) CallMessage(b, "OnApplicationQuit");
            IsQuitting = true;
            KeepClock(true);
        }

        // Destroys everything and sets time and scenes back: a fresh engine, for tests.
        public static void Reset()
        {
            foreach (var go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); Animator.running.Clear();
            lock (mainThreadQueue) mainThreadQueue.Clear();
            SceneManager.ResetAll();
            KeepClock(false);
            Time.time = Time.unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            IsQuitting = false; IsPaused = false;
            ResetHooks?.Invoke();
        }

        // Other stand-in parts clear their static state here on Reset.
        public static event Action ResetHooks;

        // A GameObject that lives in no scene, as a prefab asset does: no messages run until it is instantiated.
        public static GameObject NewAsset(string name)
        {
            var saved = buildingScene;
            assetDepth++;
            // Not dormant: made during a scene's build and put under one of its objects, it joins the scene.
            try { return new GameObject(name) { dormant = false }; }
            finally { assetDepth--; buildingScene = saved; }
        }
        static int assetDepth;

        internal static SceneData SceneForNewObject()
        {
            if (assetDepth > 0) return null;
            return buildingScene ?? SceneManager.ActiveSceneData();
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed && o.sceneData != null).ToList(); }

        static List<Component> Behaviours()
        {
            return LiveObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Cast<Component>().ToList();
        }
        static bool Runs(Component b) { return !b.IsDestroyedObject && b.awoken && b.enabledState && b.gameObject.activeInHierarchy; }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + ":" + name;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out var cached)) return cached;
                MethodInfo found = null;
                for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                methodCache[key] = found;
                return found;
            }
        }

        internal static void CallMessage(Component target, string message, object arg = null)
        {
            if (!(target is MonoBehaviour)) return;
            var m = FindMethod(target.GetType(), message);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (result is IEnumerator routine && message == "Start" && ((MonoBehaviour)target).isActiveAndEnabled)
                    StartCoroutine((MonoBehaviour)target, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                // As in the engine, an object's OnDestroy handlers still reach its children and its Transform.
                foreach (var c in go.components.Skip(1).ToList()) DestroyComponent(c);
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                DestroyComponent(go.transform);
                go.transform.parent?.children.Remove(go.transform);
                go.transform.parentRef = null;
                go.destroyed = true;
                go.activeCached = false;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledState) { c.enabledState = false; CallMessage(c, "OnDisable"); }
            if (c.awoken) CallMessage(c, "OnDestroy");
            StopCoroutinesOf(c);
            invokes.RemoveAll(i => i.owner == (object)c);
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, Routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void StopCoroutinesOf(Component owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Time.frameCount < co.waitFrame || (co.ready != null && !co.ready())) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            co.ready = null;
            co.endOfFrame = false;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; return; }
                if (!moved) { co.stack.Pop(); continue; }
                var y = top.Current;
                co.waitFrame = Time.frameCount + 1;
                if (y is WaitForSeconds ws) { var until = Time.time + ws.seconds; co.ready = () => Time.time >= until; }
                else if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.waitFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
                else if (y is Coroutine other) { co.ready = () => other.done; co.waitFrame = Time.frameCount; }
                else if (y is AsyncOperation op) { co.ready = () => op.isDone; co.waitFrame = Time.frameCount; }
                else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method)); }
    }
}
