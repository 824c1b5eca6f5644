using System;
using System.Collections.Generic;
using System.Linq;

namespace calmefen.Base
{
    /// <summary>
    /// Listeners keyed by event-arg type and by owner object.
    /// </summary>
    public static class EventManager
    {
        private class Listener
        {
            public object owner;
            public Action<object, BaseEventArg> callback;
            public bool invokeOnce;
        }

        private static readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

        public static void AddEvent<T>(object owner, Action<object, BaseEventArg> callback, bool invokeOnce = false) where T : BaseEventArg
        {
            if (!listeners.TryGetValue(typeof(T), out var list)) {
                listeners[typeof(T)] = list = new List<Listener>();
            }
            list.Add(new Listener { owner = owner, callback = callback, invokeOnce = invokeOnce });
        }

        // The listeners handling an argument now, each with that argument.
        private static readonly HashSet<(Listener, BaseEventArg)> running = new HashSet<(Listener, BaseEventArg)>();

        /// <summary>
        /// Calls the listeners of the argument's type. An argument raised again from inside a listener's
        /// handler reaches the other listeners, not that handler again.
        /// </summary>
        public static void InvokeEvent(object sender, BaseEventArg arg)
        {
            if (arg == null || !listeners.TryGetValue(arg.GetType(), out var list)) {
                return;
            }
            foreach (var listener in list.ToList()) {
                if (!list.Contains(listener) || !running.Add((listener, arg))) {
                    continue;
                }
                if (listener.invokeOnce) {
                    list.Remove(listener);
                }
                try {
                    listener.callback(sender, arg);
                } finally {
                    running.Remove((listener, arg));
                }
            }
        }

        public static void RemoveEvent<T>(object owner, Action<object, BaseEventArg> callback) where T : BaseEventArg
        {
            if (listeners.TryGetValue(typeof(T), out var list)) {
                list.RemoveAll(l => l.owner == owner && (callback == null || l.callback == callback));
            }
        }

        public static void RemoveAllEvent(object owner)
        {
            foreach (var list in listeners.Values) {
                list.RemoveAll(l => l.owner == owner);
            }
        }

        public static bool HasEventID<T>() where T : BaseEventArg
        {
            return listeners.TryGetValue(typeof(T), out var list) && list.Count > 0;
        }

        /// <summary>
        /// Drops every listener (a new run of the program starts with none).
        /// </summary>
        public static void Clear()
        {
            listeners.Clear();
        }
    }
}

/// <summary>
/// The extension forms of <see cref="calmefen.Base.EventManager"/>, with the caller as owner or sender.
/// </summary>
public static class EventManagerExtensionsClass
{
    public static void AddEvent<T>(this object owner, Action<object, calmefen.Base.BaseEventArg> callback, bool invokeOnce = false) where T : calmefen.Base.BaseEventArg
    {
        calmefen.Base.EventManager.AddEvent<T>(owner, callback, invokeOnce);
    }

    public static void InvokeEvent(this object sender, calmefen.Base.BaseEventArg arg)
    {
        calmefen.Base.EventManager.InvokeEvent(sender, arg);
    }

    public static void RemoveEvent<T>(this object owner, Action<object, calmefen.Base.BaseEventArg> callback = null) where T : calmefen.Base.BaseEventArg
    {
        calmefen.Base.EventManager.RemoveEvent<T>(owner, callback);
    }

    public static void RemoveAllEvent(this object owner)
    {
        calmefen.Base.EventManager.RemoveAllEvent(owner);
    }
}
