// Stand-in for Unity's GameObject (UnityEngine): name, tag, layer, active state, components, hierarchy searches, Find*.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_InScene;
        [NonSerialized] internal bool m_Destroying;
        [NonSerialized] internal int m_Activating;
        [NonSerialized] internal int m_SceneHandle;
        [NonSerialized] private string m_Tag = "Untagged";
        [NonSerialized] private int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneRuntime.templateDepth == 0)
        {
        }

        // A template (prefab asset) is not in the scene and gets RectTransforms, as UGUI prefabs do.
        internal GameObject(string name, bool inScene)
        {
            m_Name = name;
            m_InScene = inScene;
            var t = inScene ? new Transform() : new RectTransform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            if (inScene)
            {
                m_SceneHandle = SceneManager.HandleForNewObjects;
                SceneRuntime.Register(this);
            }
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public string tag
        {
            get => m_Tag;
            // Any string is accepted as a tag in this stub, unlike Unity, which throws a
            // UnityException when the tag is not defined in the tag list.
            set => m_Tag = value;
        }

        public int layer
        {
            get => m_Layer;
            // Any int is stored as the layer here, unlike Unity, which logs an error for a layer
            // outside 0 to 31.
            set => m_Layer = value;
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => m_InScene && !m_Destroyed && !m_Destroying && ActiveInTree;

        internal bool ActiveInTree
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            // As in Unity, an object's own OnEnable/OnDisable cannot switch it again.
            if (m_Activating > 0)
            {
                Debug.LogError("GameObject is already being activated or deactivated.");
                return;
            }
            m_ActiveSelf = value;
            SceneRuntime.SyncTree(this);
        }

        public Scene scene
        {
            get
            {
                var root = m_Transform.root.m_GameObject;
                return new Scene(root.m_InScene ? root.m_SceneHandle : 0);
            }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return SceneRuntime.AddComponent(this, componentType, true);
        }

        public T GetComponent<T>()
        {
            // A T that is neither a Component type nor an interface just gives default here,
            // unlike Unity, which throws an ArgumentException for such a type.
            foreach (var c in m_Components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var go in Descendants(this, includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (var go in Descendants(this, includeInactive))
            {
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Descendants(this, includeInactive))
                foreach (var c in go.m_Components)
                    if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (var go in Descendants(this, includeInactive))
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.ActiveInTree) continue;
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.ActiveInTree) continue;
                var c = t.m_GameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.ActiveInTree) continue;
                foreach (var c in t.m_GameObject.m_Components)
                    if (c is T x) list.Add(x);
            }
            return list.ToArray();
        }

        // Depth-first, self first; inactive objects (by activeSelf along the chain) are skipped unless asked for.
        internal static IEnumerable<GameObject> Descendants(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.ActiveInTree) yield break;
            var stack = new Stack<Transform>();
            stack.Push(root.m_Transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (!includeInactive && !t.m_GameObject.m_ActiveSelf) continue;
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        // ---- scene searches (active scene objects only) ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            foreach (var go in SceneRuntime.Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.m_Name == name) return go;
                }
                else if (go.m_Transform.m_Parent == null && go.m_Name == first)
                {
                    var t = go.m_Transform.Find(name.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in SceneRuntime.Objects())
                if (go.activeInHierarchy && go.m_Tag == tag) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in SceneRuntime.Objects())
                if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
