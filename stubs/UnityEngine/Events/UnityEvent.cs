// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): runtime listeners called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners are runtime-only (not copied by Instantiate, as in Unity); a listener added or removed during Invoke
    // takes effect from the next Invoke.
    public abstract class UnityEventBase
    {
        [NonSerialized] private readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void Add(Delegate call)
        {
            if (call != null) m_Listeners.Add(call);
        }

        protected void Remove(Delegate call)
        {
            int i = m_Listeners.FindIndex(d => Equals(d, call));
            if (i >= 0) m_Listeners.RemoveAt(i);
        }

        public void RemoveAllListeners() => m_Listeners.Clear();

        protected Delegate[] Snapshot() => m_Listeners.ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction d in Snapshot()) d();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> d in Snapshot()) d(arg0);
        }
    }
}
