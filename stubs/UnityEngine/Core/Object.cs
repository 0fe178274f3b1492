// Stand-in for the engine's UnityEngine.Object: identity, a destroyed object equal to null, Instantiate
// (clones a GameObject tree and points references inside it at the clones), Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public partial class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        internal virtual bool IsDestroyedObject { get { return destroyed; } }

        public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsDestroyedObject; }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDestroyedObject; }
        public static bool operator ==(Object a, Object b)
        {
            var an = IsNull(a); var bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here, so the object is destroyed at once
        /// whatever its value; Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            EngineHost.DestroyNow(obj);
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        /// <summary>
        /// Here a non-root object silently moves its whole root into the DontDestroyOnLoad scene;
        /// Unity logs a warning that this works only for root GameObjects and components on them.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.IsDestroyedObject) result.Add(c);
            }
            return result.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)CloneObject(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)CloneObject(original, parent, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)CloneObject(original, parent, null, null, instantiateInWorldSpace); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)CloneObject(original, null, position, rotation, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)CloneObject(original, parent, position, rotation, true); }
        public static Object Instantiate(Object original) { return CloneObject(original, null, null, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return CloneObject(original, parent, null, null, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return CloneObject(original, parent, null, null, instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return CloneObject(original, null, position, rotation, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return CloneObject(original, parent, position, rotation, true); }

        static Object CloneObject(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            // A non-GameObject original is copied field by field with MemberwiseClone, so its
            // lists, arrays and other references stay shared with the original; Unity's
            // Instantiate copies serialized fields by value, as its serializer does.
            if (sourceGo == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.ResetIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = sourceGo.CloneTree(map);
            clone.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component) CopySerializedFields(pair.Key, pair.Value, map);
            var t = clone.transform;
            if (parent != null) t.SetParent(parent, worldSpace);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            clone.Activate(parent == null ? null : (SceneManagement.Scene?)parent.gameObject.scene);
            return original is Component ? map[original] : clone;
        }

        internal Object CloneShell()
        {
            var copy = (Object)MemberwiseClone();
            copy.ResetIdentity();
            return copy;
        }

        void ResetIdentity()
        {
            typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, ++nextId);
            destroyed = false;
        }

        // Fields as the engine serializes them: public or [SerializeField], not static, not [NonSerialized].
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField")) yield return f;
                }
            }
        }

        // A clone starts as a memberwise copy; fields pointing into the cloned tree are pointed at the clones,
        // and serialized lists and arrays get their own copy.
        static void CopySerializedFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(source);
                    if (v == null || f.FieldType.IsValueType || v is string || v is Delegate) continue;
                    var mapped = MapValue(v, map);
                    if (!ReferenceEquals(mapped, v)) f.SetValue(target, mapped);
                }
            }
        }

        static object MapValue(object v, Dictionary<Object, Object> map, int depth = 0)
        {
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : v;
            if (v is Array arr && arr.GetType().GetElementType() is Type et && et != null)
            {
                var copy = (Array)arr.Clone();
                if (!et.IsValueType) for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var et2 = v.GetType().GetGenericArguments()[0];
                
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) copy.Add(MapValue(e, map, depth + 1));
                return copy;
            }
            var type = v.GetType();
            // A UnityEvent's listeners were added at run time, and the engine copies only persistent ones: a clone's event
            // starts with the persistent calls alone (their targets in the tree pointed at the clones), its own (not one that
            // shares the original's listener list, so a click on one clone's button would also run the other clones' listeners).
            if (v is Events.UnityEventBase ev)
            {
                var fresh = (Events.UnityEventBase)Activator.CreateInstance(type, true);
                fresh.m_PersistentCalls = (Events.PersistentCallGroup)MapValue(ev.m_PersistentCalls, map, depth + 1);
                return fresh;
            }
            if (type.IsClass && type.IsSerializable && !(v is Delegate) && type.Namespace != "System" && depth < 8)
            {
                // The engine serializes plain [Serializable] classes by value: a clone gets its own copy.
                var copy = CloneMember.Invoke(v, null);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var fv = f.GetValue(copy);
                        if (fv != null && !f.FieldType.IsValueType && !(fv is string)) f.SetValue(copy, MapValue(fv, map, depth + 1));
                    }
                return copy;
            }
            return v;
        }

        static readonly MethodInfo CloneMember = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
