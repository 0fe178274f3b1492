// Stand-in for the engine's Component, Behaviour and MonoBehaviour: the engine's messages are found by
// reflection and sent in the engine's order by EngineHost; coroutines and Invoke run on its frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject gameObjectRef;
        internal bool awoken, started, enabledState;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
        public override string name { get { return gameObjectRef != null ? gameObjectRef.name : base.name; } set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; } }
        internal override bool IsDestroyedObject { get { return destroyed || (gameObjectRef != null && gameObjectRef.destroyed); } }
        public bool CompareTag(string t) { return gameObjectRef.CompareTag(t); }

        internal void ResetLifecycle() { awoken = started = enabledState = false; destroyed = false; }
        internal virtual bool IsEnabledForMessages { get { return true; } }

        internal virtual void OnHierarchyActivated()
        {
            if (!awoken)
            {
                awoken = true;
                if (gameObjectRef.placeholder) AssetData.FillBeforeAwake(this);
                EngineHost.CallMessage(this, "Awake");
            }
            if (IsEnabledForMessages && !enabledState && gameObjectRef.activeInHierarchy && !IsDestroyedObject)
            {
                enabledState = true;
                EngineHost.CallMessage(this, "OnEnable");
            }
        }

        internal virtual void OnHierarchyDeactivated()
        {
            if (enabledState) { enabledState = false; EngineHost.CallMessage(this, "OnDisable"); }
            EngineHost.StopCoroutinesOf(this);
        }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return gameObjectRef.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return gameObjectRef.GetComponents(type); }
        public void GetComponents<T>(List<T> results) { gameObjectRef.GetComponents(results); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return gameObjectRef.GetComponentInChildren(type); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return gameObjectRef.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { gameObjectRef.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObjectRef.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectRef.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return gameObjectRef.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>() { return gameObjectRef.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObjectRef.GetComponentsInParent<T>(includeInactive); }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { gameObjectRef.GetComponentsInParent(includeInactive, results); }
        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectRef.BroadcastMessage(methodName, parameter, options); }
    }

    public partial class Behaviour : Component
    {
        bool enabledValue = true;

        internal override bool IsEnabledForMessages { get { return enabledValue; } }

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObjectRef == null || !awoken || !gameObjectRef.activeInHierarchy) return;
                if (value && !enabledState) { enabledState = true; EngineHost.CallMessage(this, "OnEnable"); }
                else if (!value && enabledState) { enabledState = false; EngineHost.CallMessage(this, "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObjectRef != null && gameObjectRef.activeInHierarchy && !IsDestroyedObject; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only stored, and nothing here reads it. In Unity, false skips the layout pass of OnGUI.
        /// </summary>
        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && gameObjectRef != null && !gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            if (co != null) co.methodName = methodName;
            return co;
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutine(this, c => c.Routine == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.StopCoroutine(this, c => c == routine); }
        public void StopCoroutine(string methodName) { EngineHost.StopCoroutine(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { EngineHost.StopCoroutinesOf(this); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
    }
}
