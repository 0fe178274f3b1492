// Stand-in for the engine's UnityEngine.Events: UnityAction delegates and UnityEvent, which invokes its persistent calls
// (as the engine serializes them: a target object and a method name) and then its listeners, in order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        object owner;
        [SerializeField] internal PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();

        // The event of a component. A copy of a component that still shares its original's event gets its own, without
        // the original's listeners (they were added at run time, and the engine copies only persistent ones); Instantiate
        // gives a clone a new event of its own.
        internal static T Of<T>(ref T e, object component) where T : UnityEventBase, new()
        {
            if (e == null || (e.owner != null && e.owner != component)) e = new T();
            e.owner = component;
            return e;
        }

        public void RemoveAllListeners() { listeners.Clear(); }
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { var i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        // A copy, so a listener that adds or removes listeners does not disturb this call.
        protected Delegate[] Current() { return listeners.ToArray(); }

        // The persistent calls, each a method without parameters called on its target: the component of
        // m_TargetAssemblyTypeName when the target is a GameObject (as data names it by path), else the target itself.
        protected void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.m_Calls.ToArray())
            {
                var type = string.IsNullOrEmpty(call.m_TargetAssemblyTypeName) ? null : AssetData.FindType(call.m_TargetAssemblyTypeName.Split(',')[0]);
                var go = call.m_Target as GameObject;
                var target = go != null && type != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : call.m_Target;
                if (target == null) continue;
                var method = target.GetType().GetMethod(call.m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null) ((Action)Delegate.CreateDelegate(typeof(Action), target, method))();
            }
        }
    }

    [Serializable]
    internal class PersistentCallGroup
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();
    }

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_TargetAssemblyTypeName;
        [SerializeField] internal string m_MethodName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in Current()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> a in Current()) a(arg0); }
    }
}
