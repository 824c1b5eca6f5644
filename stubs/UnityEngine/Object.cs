// Stand-in for Unity's Object (UnityEngine): names, Unity's null semantics for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_Name;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal int m_InstanceID;

        public Object()
        {
            m_InstanceID = ++SceneRuntime.nextInstanceId;
        }

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public override string ToString()
        {
            return (name ?? "") + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        internal Object CloneAsset()
        {
            // MemberwiseClone is shallow, so the clone's arrays, lists and class fields are the
            // original's own instances, unlike Unity, whose Instantiate of a non-GameObject object
            // copies its serialized data into new instances.
            var copy = (Object)MemberwiseClone();
            copy.m_Destroyed = false;
            copy.m_InstanceID = ++SceneRuntime.nextInstanceId;
            copy.m_Name = m_Name + "(Clone)";
            return copy;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original)
        {
            return ObjectCloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return ObjectCloner.Instantiate(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return ObjectCloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ObjectCloner.Instantiate(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return ObjectCloner.Instantiate(original, parent, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, false, position, rotation);
        }

        // ---- Destroy ----
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            SceneRuntime.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            SceneRuntime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_SceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in FindLive(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var o in FindLive(typeof(T))) result.Add((T)o);
            return result.ToArray();
        }

        private static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var go in SceneRuntime.Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            }
        }
    }
}
