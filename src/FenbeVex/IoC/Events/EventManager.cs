using System;
using System.Collections.Generic;

namespace FenbeVex.IoC.Events
{
    /// <summary>
    /// Delivers each event to the listeners registered for its exact type, in the order they were
    /// added.
    /// </summary>
    public class EventManager : IEventManager
    {
        private class Listener
        {
            public Delegate handler;
            public Action<GameEvent> invoke;
        }

        private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

        public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
        {
            List<Listener> list;
            if (!listeners.TryGetValue(typeof(T), out list))
            {
                list = new List<Listener>();
                listeners[typeof(T)] = list;
            }
            list.Add(new Listener { handler = del, invoke = e => del((T)e) });
        }

        public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
        {
            List<Listener> list;
            if (listeners.TryGetValue(typeof(T), out list))
            {
                int index = list.FindLastIndex(x => x.handler.Equals(del));
                if (index >= 0)
                {
                    list.RemoveAt(index);
                }
            }
        }

        public void Dispatch(GameEvent e)
        {
            List<Listener> list;
            if (e == null || !listeners.TryGetValue(e.GetType(), out list))
            {
                return;
            }
            // A copy, so listeners may add or remove listeners while the event is delivered.
            foreach (Listener listener in list.ToArray())
            {
                listener.invoke(e);
            }
        }
    }
}
