// Stand-in for the engine's UnityEngine.Events: UnityAction delegates and UnityEvent, which keeps its listeners and invokes them in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        object owner;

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
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in Current()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Current()) a(arg0); }
    }
}
