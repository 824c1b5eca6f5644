// Stand-in for Unity's native Instantiate (UnityEngine): deep copy of an object tree with references into the tree re-pointed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Each copied component is a new instance (its field initializers run) that receives the original's serialized
    // fields (public or [SerializeField]) as Unity's serializer would: Unity objects inside the copied tree are
    // re-pointed into the copy, arrays/List<T>/[Serializable] classes are copied deeply, other fields keep the new
    // instance's own values. Engine components (UnityEngine namespaces) get all their fields but [NonSerialized] ones.
    internal static class ObjectCloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.m_GameObject;
            if (root == null) return original.CloneAsset();

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CopyTree(root, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map, true, 0);
            copy.m_Name = root.m_Name + "(Clone)";

            var t = copy.m_Transform;
            if (parent != null)
            {
                if (worldPositionStays)
                {
                    t.SetParentNoSync(parent, false);
                    t.position = root.m_Transform.position;
                    t.rotation = root.m_Transform.rotation;
                }
                else t.SetParentNoSync(parent, false);
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            SceneRuntime.SyncTree(copy);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.m_Name, true);
            map[source] = go;
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            if (source.m_Transform is RectTransform) RectTransform.Ensure(go);
            go.m_Transform.CopyFrom(source.m_Transform);
            map[source.m_Transform] = go.m_Transform;
            foreach (var c in source.m_Components)
            {
                if (c is Transform) continue;
                var nc = SceneRuntime.CreateComponent(c.GetType());
                SceneRuntime.Attach(go, nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in source.m_Transform.m_Children)
            {
                var cc = CopyTree(child.m_GameObject, map, pairs);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        internal static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(InstanceFields))
                    yield return f;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, bool isComponent, int depth)
        {
            foreach (var f in Fields(from.GetType()))
            {
                if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                bool all = isComponent && IsEngineType(f.DeclaringType);
                if (!all && !IsSerialized(f)) continue;
                if (!IsSerializableType(f.FieldType)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return !t.IsGenericType || t.IsGenericType && t.Namespace != "System";
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            return t.IsClass && t != typeof(object) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    // A null field stays null in the copy in this stub, unlike Unity's serializer,
                    // which gives a null array, List<T> or [Serializable] class field an empty or
                    // new instance.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map, depth));
                    return copy;
                }
            }
            var type = value.GetType();
            if (type.IsValueType || depth >= 10) return value;
            var clone = NewInstance(type);
            CopyFields(value, clone, map, false, depth + 1);
            return clone;
        }

        internal static object NewInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
