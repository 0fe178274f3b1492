// Stand-in for the engine's GameObject: components, activation (Awake/OnEnable/OnDisable in the engine's
// order), scene membership, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;      // null: an asset (prefab) that lives in no scene
        internal bool dormant;             // built but not yet activated (scene build, Instantiate)
        bool activeSelfValue = true;
        internal bool activeCached;
        internal bool placeholder;         // a blank placeholder (and its clones): its empty references are filled before Awake
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            this.components.Add(new Transform { gameObjectRef = this });
            sceneData = EngineHost.SceneForNewObject();
            dormant = EngineHost.BuildDepth > 0;
            if (sceneData != null) EngineHost.objects.Add(this);
            foreach (var t in components) AddComponent(t);
            if (sceneData != null && !dormant) RefreshActive();
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in its
        /// tag list.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = value; } }
        /// <summary>
        /// Any int is kept here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeCached; } }
        public bool active { get { return activeCached; } set { SetActive(value); } }
        public Scene scene { get { return new Scene(sceneData); } }
        /// <summary>
        /// A plain string comparison here; Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) { return tagValue == t; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            RefreshActive();
        }

        bool ComputeActive()
        {
            if (destroyed || dormant || sceneData == null || !activeSelfValue) return false;
            var p = transform.parent;
            return p == null || p.gameObject.activeCached;
        }

        // The whole subtree takes its new state first, as in the engine, so that an Awake or OnEnable sees its
        // children already active; then the messages run object by object.
        internal void RefreshActive()
        {
            var changed = new List<GameObject>();
            CollectActiveChanges(changed);
            foreach (var go in changed)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (go.activeCached) c.OnHierarchyActivated();
                    else c.OnHierarchyDeactivated();
                }
            }
        }

        void CollectActiveChanges(List<GameObject> changed)
        {
            var now = ComputeActive();
            if (now != activeCached)
            {
                activeCached = now;
                changed.Add(this);
            }
            foreach (Transform child in transform) child.gameObject.CollectActiveChanges(changed);
        }

        // Ends the dormant state of a built or cloned tree: Awake and OnEnable run now.
        internal void Activate(Scene? into)
        {
            var target = into.HasValue ? into.Value.data : EngineHost.SceneForNewObject();
            foreach (var go in SelfAndDescendants())
            {
                if (go.sceneData == null && target != null) EngineHost.objects.Add(go);
                go.sceneData = target;
                go.dormant = EngineHost.BuildDepth > 0 && target != null && target == EngineHost.buildingScene;
            }
            RefreshActive();
        }

        internal void MoveToScene(SceneData target)
        {
            foreach (var go in SelfAndDescendants()) go.sceneData = target;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform)
                foreach (var go in child.gameObject.SelfAndDescendants()) yield return go;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var clone = (GameObject)CloneShell();
            typeof(GameObject).GetField("components", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(clone, new List<Component>());
            map[this] = clone;
            clone.sceneData = null;
            clone.dormant = true;
            clone.activeCached = false;
            foreach (var c in components)
            {
                var cc = (Component)c.CloneShell();
                cc.gameObjectRef = clone;
                cc.ResetLifecycle();
                clone.components.Add(cc);
                map[c] = cc;
            }
            var t = (Transform)clone.components[0];
            t.children = new List<Transform>();
            t.parentRef = null;
            foreach (Transform child in transform)
            {
                var cc = child.gameObject.CloneTree(map);
                cc.transform.parentRef = t;
                t.children.Add(cc.transform);
            }
            return clone;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform rt) return rt;
                return transform.ReplaceWithRect();
            }
            foreach (var required in type.GetCustomAttributes(true).Where(a => a.GetType().Name == "RequireComponent"))
            {
                foreach (var p in required.GetType().GetFields().Where(f => f.FieldType == typeof(Type)))
                {
                    var rtype = (Type)p.GetValue(required);
                    if (rtype != null && GetComponent(rtype) == null) AddComponent(rtype);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            c.name = name;
            components.Add(c);
            // As after the engine's deserialization, the game's serialized strings, lists and arrays are not null.
            if (type.Namespace == null || !(type.Namespace.StartsWith("UnityEngine") || type.Namespace.StartsWith("TMPro"))) AssetData.SerializedDefaults(c, 0);
            if (activeCached) c.OnHierarchyActivated();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            CollectInChildren(type, includeInactive, result, true);
            return result.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> result, bool isRoot)
        {
            if (!includeInactive && !activeSelfValue) return;
            result.AddRange(GetComponents(type));
            foreach (Transform child in transform) child.gameObject.CollectInChildren(type, includeInactive, result, false);
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || t.gameObject.sceneData == null) result.AddRange(t.gameObject.GetComponents(type));
            return result.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// The options argument is ignored: nothing is reported when no component has the method,
        /// unlike Unity, which logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) EngineHost.CallMessage(c, methodName, value);
        }
        /// <summary>
        /// The options are ignored here as in SendMessage, so a missing receiver is never reported.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var go in SelfAndDescendants().ToArray()) if (go.activeInHierarchy) go.SendMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/") ? go.transform.Path().EndsWith(name.TrimStart('/')) && (!name.StartsWith("/") || go.transform.Path() == name.TrimStart('/')) : go.name == name) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

        /// <summary>
        /// Makes only an empty GameObject named after the type; Unity also adds a MeshFilter, a
        /// MeshRenderer and a collider for the shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
