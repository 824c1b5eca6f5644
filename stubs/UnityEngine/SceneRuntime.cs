// Stand-in for Unity's native player loop internals (UnityEngine): object registry, message calls by name, lifecycle and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneRuntime
    {
        internal static int nextInstanceId;
        internal static int templateDepth;
        internal static readonly List<Exception> exceptions = new List<Exception>();

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // ---- registry ----
        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> Objects()
        {
            foreach (var go in objects.ToArray())
                if (!go.m_Destroyed) yield return go;
        }

        internal static void Compact()
        {
            objects.RemoveAll(go => go.m_Destroyed);
            behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour target, MethodInfo method, object[] args = null)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        private static object Send(MonoBehaviour target, string message)
        {
            var m = FindMethod(target.GetType(), message, 0);
            return m == null ? null : Call(target, m);
        }

        internal static void Report(Exception e)
        {
            // Unity's player loop only logs an exception a script throws and carries on; this stub
            // also keeps it in the exceptions list until Reset.
            exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- components ----
        internal static Component AddComponent(GameObject go, Type type, bool runLifecycle)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent asking for invalid type " + type);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) return RectTransform.Ensure(go);
                return go.m_Transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in req.Types())
                    if (go.GetComponent(needed) == null) AddComponent(go, needed, runLifecycle);
            var c = CreateComponent(type);
            Attach(go, c);
            if (runLifecycle && c is MonoBehaviour mb) Sync(mb);
            return c;
        }

        internal static Component CreateComponent(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                var c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                c.m_InstanceID = ++nextInstanceId;
                return c;
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (go.m_InScene && c is MonoBehaviour mb) behaviours.Add(mb);
        }

        // ---- lifecycle ----
        // Brings one script's Awake/OnEnable/OnDisable state in line with its object's state.
        internal static void Sync(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            if (go == null || mb.m_Destroyed) return;
            if (!mb.m_Awoken && !mb.m_Destroying && go.activeInHierarchy)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            bool active = go.activeInHierarchy && !mb.m_Destroying && !mb.m_Destroyed;
            bool shouldEnable = active && mb.enabled && mb.m_Awoken;
            if (shouldEnable != mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = shouldEnable;
                go.m_Activating++;
                try
                {
                    Send(mb, shouldEnable ? "OnEnable" : "OnDisable");
                }
                finally
                {
                    go.m_Activating--;
                }
            }
            if (!active) CoroutineScheduler.StopAll(mb);
        }

        internal static void SyncTree(GameObject root)
        {
            foreach (var go in GameObject.Descendants(root, true).ToList())
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Sync(mb);
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_OnEnableCalled || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    any = true;
                    var m = FindMethod(mb.GetType(), "Start", 0);
                    if (m == null) continue;
                    var result = Call(mb, m);
                    if (result is System.Collections.IEnumerator routine && mb.m_GameObject.activeInHierarchy)
                        CoroutineScheduler.Start(mb, routine, "Start");
                }
                if (!any) return;
            }
        }

        internal static void RunUpdate(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.m_Started || !mb.m_OnEnableCalled || mb.m_Destroyed) continue;
                var m = FindMethod(mb.GetType(), message, 0);
                if (m != null) Call(mb, m);
            }
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f) timedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void QueueDueTimedDestroys()
        {
            for (int i = 0; i < timedDestroy.Count; i++)
            {
                if (timedDestroy[i].Value > Time.s_Time + 1e-6) continue;
                ScheduleDestroy(timedDestroy[i].Key, 0f);
                timedDestroy.RemoveAt(i--);
            }
        }

        internal static void RunPendingDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroying) return;
            var tree = GameObject.Descendants(go, true).ToList();
            foreach (var g in tree) g.m_Destroying = true;
            foreach (var g in tree)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Sync(mb);
            foreach (var g in tree)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                    {
                        mb.m_Destroying = true;
                        Send(mb, "OnDestroy");
                    }
            var parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            foreach (var g in tree)
            {
                foreach (var c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineScheduler.StopAll(mb);
                        InvokeScheduler.Cancel(mb, null);
                    }
                }
                g.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_Destroying) return;
                mb.m_Destroying = true;
                Sync(mb);
                if (mb.m_Awoken) Send(mb, "OnDestroy");
                CoroutineScheduler.StopAll(mb);
                InvokeScheduler.Cancel(mb, null);
            }
            c.m_GameObject?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        // Destroys every scene object (their OnDisable/OnDestroy run) and forgets all runtime state.
        internal static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            foreach (var go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            timedDestroy.Clear();
            templateDepth = 0;
            exceptions.Clear();
        }
    }
}
