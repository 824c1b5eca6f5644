// Stand-in for Unity's prefab assets (UnityEngine): builds the plainest working prefab for a Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // The prefab for "a/b/Name" is a template GameObject "Name" (not in the scene: no lifecycle, not found by Find*),
    // stretched over its parent, holding the Component class named "Name" if one exists in the loaded assemblies.
    // That component's null serialized fields (public or [SerializeField]) of Unity object types are filled:
    //  - Component types: a child GameObject named after the field with a new component of that type, whose own fields
    //    are filled the same way (up to MaxDepth levels); Transform/RectTransform: the child's transform;
    //  - GameObject: a child GameObject named after the field; other assets (Sprite, Material...): a blank instance;
    //  - a GameObject or Transform field that "<path>.prefab.json" gives a class name (e.g. {"itemModel": "CoinItem"}): a
    //    child holding that component, filled as a prefab of its own (with "<dir>/<Class>.prefab.json");
    //  - a component field whose class is on the object or a parent: that component (a row's link to its view); one that
    //    the file gives a name (e.g. {"m_Group": "ToggleGroup"}): that component on the prefab's part of that name;
    //  - a key of the file that names no field: a blank child of that name (one the code finds by name);
    //  - arrays and List<T>: the length that "<path>.prefab.json" gives for the field name (e.g. {"itemSlots": 4}),
    //    else empty; elements are filled as above, children named "field[i]", or by the names the file lists for the
    //    field (e.g. {"toggles": ["on", "off"]}) or gives the element (e.g. {"toggles": [{"name": "on"}]}). A JSON
    //    object under a field name configures that child component's fields the same way;
    //  - a string field gets the string the file gives it (e.g. {"startingAnimation": "play"}), else a null one becomes
    //    ""; null [Serializable] classes become new instances (as Unity's serializer does).
    // A JSON object for the prefab, a field's child or a list element (a list may be given as an array of such objects)
    // may also name "components" (class name -> fields, as above) to add and "children" (name -> the same) to build
    // under it, for prefabs whose code finds their parts by name, and a "tag" for it (e.g. {"tag": "Tutorial"}).
    // Engine components (UnityEngine namespaces) only get Transform/RectTransform/GameObject fields, strings, lists and
    // the fields the file names (e.g. {"scrollView": {"m_VerticalScrollbar": {}}}).
    internal static class PrefabBuilder
    {
        private const int MaxDepth = 3;
        private static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static string s_Dir = "";

        internal static GameObject Load(string path)
        {
            if (s_Templates.TryGetValue(path, out var t) && t != null) return t;
            SceneRuntime.templateDepth++;
            try
            {
                t = Build(path);
            }
            finally
            {
                SceneRuntime.templateDepth--;
            }
            s_Templates[path] = t;
            return t;
        }

        internal static void Clear()
        {
            foreach (var t in s_Templates.Values)
                if (!ReferenceEquals(t, null)) MarkDestroyed(t);
            s_Templates.Clear();
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (var g in GameObject.Descendants(go, true))
            {
                foreach (var c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
        }

        private static GameObject Build(string path)
        {
            var name = Resources.LastPart(path);
            var go = new GameObject(name, false);
            ((RectTransform)go.m_Transform).Stretch();
            var type = FindComponentType(name);
            JsonElement? config = Config(path);
            if (type != null)
            {
                var dir = s_Dir;
                s_Dir = path.Substring(0, Math.Max(path.LastIndexOf('/'), 0));
                var component = SceneRuntime.AddComponent(go, type, false);
                Fill(component, component, config, 0);
                s_Dir = dir;
            }
            AddParts(go, config, 0);
            return go;
        }

        private static JsonElement? Config(string path)
        {
            var file = Resources.FindFile(path + ".prefab.json");
            if (file == null) return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            return doc.RootElement.Clone();
        }

        // The "components" and "children" a JSON object names for the object, and its "tag".
        private static void AddParts(GameObject go, JsonElement? config, int depth)
        {
            if (!config.HasValue || config.Value.ValueKind != JsonValueKind.Object) return;
            if (config.Value.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (config.Value.TryGetProperty("components", out var components))
                foreach (var p in components.EnumerateObject())
                {
                    var type = FindComponentType(p.Name) ?? throw new ArgumentException("No component class " + p.Name);
                    var c = go.GetComponent(type) ?? SceneRuntime.AddComponent(go, type, false);
                    Fill(c, c, p.Value, depth);
                }
            if (config.Value.TryGetProperty("children", out var children))
                foreach (var p in children.EnumerateObject())
                {
                    var child = new GameObject(p.Name, false);
                    child.m_Transform.m_Parent = go.m_Transform;
                    go.m_Transform.m_Children.Add(child.m_Transform);
                    AddParts(child, p.Value, depth);
                }
        }

        private static Type FindComponentType(string name)
        {
            if (s_Types.TryGetValue(name, out var found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var an = asm.GetName().Name ?? "";
                if (an.StartsWith("System", StringComparison.Ordinal) || an.StartsWith("Microsoft", StringComparison.Ordinal)) continue;
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, x => x != null);
                }
                foreach (var t in types)
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Transform).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                if (found != null) break;
            }
            s_Types[name] = found;
            return found;
        }

        // Fills the serialized fields of target (a component, or a [Serializable] object held by owner).
        private static void Fill(object target, Component owner, JsonElement? config, int depth)
        {
            var names = new HashSet<string>();
            foreach (var f in ObjectCloner.Fields(target.GetType()))
            {
                names.Add(f.Name);
                if (!ObjectCloner.IsSerialized(f)) continue;
                bool engine = ObjectCloner.IsEngineType(f.DeclaringType);
                JsonElement? sub = null;
                if (config.HasValue && config.Value.ValueKind == JsonValueKind.Object && config.Value.TryGetProperty(f.Name, out var p)) sub = p;
                var ft = f.FieldType;
                var current = f.GetValue(target);

                if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (!ObjectCloner.IsSerializableType(ft)) continue;
                    var elem = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    bool parts = sub.HasValue && sub.Value.ValueKind == JsonValueKind.Array;
                    int length = parts ? sub.Value.GetArrayLength() : sub.HasValue && sub.Value.ValueKind == JsonValueKind.Number ? sub.Value.GetInt32() : 0;
                    int have = current == null ? 0 : ((ICollection)current).Count;
                    if (current != null && have >= length) continue;
                    var items = new List<object>();
                    if (current != null) foreach (var x in (IEnumerable)current) items.Add(x);
                    for (int i = have; i < length; i++)
                        items.Add(engine ? Default(elem) : parts && sub.Value[i].ValueKind == JsonValueKind.String
                            ? Make(elem, sub.Value[i].GetString(), owner, null, depth)
                            : Make(elem, parts && sub.Value[i].TryGetProperty("name", out var n) ? n.GetString() : f.Name + "[" + i + "]", owner, parts ? sub.Value[i] : null, depth));
                    if (ft.IsArray)
                    {
                        var array = Array.CreateInstance(elem, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        f.SetValue(target, array);
                    }
                    else
                    {
                        var list = (IList)(current ?? Activator.CreateInstance(ft));
                        for (int i = have; i < items.Count; i++) list.Add(items[i]);
                        f.SetValue(target, list);
                    }
                    continue;
                }
                if (ft == typeof(string) && sub?.ValueKind == JsonValueKind.String)
                {
                    f.SetValue(target, sub.Value.GetString());
                    continue;
                }
                if (current != null) continue;
                if (ft == typeof(string))
                {
                    f.SetValue(target, "");
                    continue;
                }
                if (engine && !sub.HasValue && !(typeof(Transform).IsAssignableFrom(ft) || ft == typeof(GameObject))) continue;
                if (typeof(Object).IsAssignableFrom(ft) || ObjectCloner.IsSerializableType(ft) && ft.IsClass)
                    f.SetValue(target, Make(ft, f.Name, owner, sub, depth));
            }
            if (target == owner && config.HasValue && config.Value.ValueKind == JsonValueKind.Object)
                foreach (var p in config.Value.EnumerateObject())
                    if (!names.Contains(p.Name) && p.Name != "components" && p.Name != "children" && p.Name != "tag" && p.Name != "name") Child(owner, p.Name);
        }

        private static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        private static object Make(Type type, string name, Component owner, JsonElement? config, int depth)
        {
            if ((type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type)) && config?.ValueKind == JsonValueKind.String)
            {
                var held = SceneRuntime.AddComponent(Child(owner, name), FindComponentType(config.Value.GetString()), false);
                Fill(held, held, Config(s_Dir + "/" + held.GetType().Name), 0);
                return type == typeof(GameObject) ? held.m_GameObject : held.m_GameObject.m_Transform;
            }
            if (typeof(Component).IsAssignableFrom(type) && config?.ValueKind == JsonValueKind.String)
            {
                foreach (var g in GameObject.Descendants(owner.m_GameObject.m_Transform.root.m_GameObject, true))
                    if (g.name == config.Value.GetString() && g.GetComponent(type) != null) return g.GetComponent(type);
            }
            if (typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type) && !ObjectCloner.IsEngineType(type))
            {
                var up = owner.m_GameObject.GetComponentInParent(type, true);
                if (up != null) return up;
            }
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
            {
                var g = Child(owner, name);
                AddParts(g, config, depth + 1);
                return type == typeof(GameObject) ? g : g.m_Transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                var c = SceneRuntime.AddComponent(Child(owner, name), type, false);
                if (depth + 1 < MaxDepth) Fill(c, c, config, depth + 1);
                AddParts(c.m_GameObject, config, depth + 1);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var asset = (Object)ObjectCloner.NewInstance(type);
                asset.m_Name = name;
                return asset;
            }
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (!ObjectCloner.IsSerializableType(type)) return null;
            var obj = ObjectCloner.NewInstance(type);
            if (depth + 1 < MaxDepth) Fill(obj, owner, config, depth + 1);
            return obj;
        }

        private static GameObject Child(Component owner, string name)
        {
            var go = new GameObject(name, false);
            go.m_Transform.m_Parent = owner.m_GameObject.m_Transform;
            owner.m_GameObject.m_Transform.m_Children.Add(go.m_Transform);
            return go;
        }
    }
}
