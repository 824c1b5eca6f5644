/*
 * Keeps at most one live instance per view class, built from a prefab under
 * UIManagerConfig.prefabPath, or as an empty object when none loads, under a layer transform of a
 * shared root that is made on first use and kept across scene loads. The views dictionary holds
 * each instance and its hidden flag. The order list ranks the classes bottom to top, with the most
 * recently opened or resumed class last, and BackRequest walks it from the top. View callbacks are
 * found by method name and invoked by reflection, and opening or resuming also sends a UI state
 * event through EventManager. Entries whose view was destroyed elsewhere are dropped lazily,
 * whenever Find looks them up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using calmefen.Base;

namespace calmefen
{
    /// <summary>
    /// Where the view prefabs lie under Resources.
    /// </summary>
    public static class UIManagerConfig
    {
        public static string prefabPath = "Prefabs/UI/UGUI";

        /// <summary>
        /// Takes a project path ("Assets/Resources/Prefabs/UI/UGUI") or a Resources path.
        /// </summary>
        public static void SetPrefabPath(string path)
        {
            // Ordinal, so the match is case-sensitive. "Assets/Resources/Prefabs/UI/UGUI/" finds
            // the text at 7 and keeps everything from 17 on, "Prefabs/UI/UGUI/", and the TrimEnd
            // then gives "Prefabs/UI/UGUI".
            int index = path.IndexOf("Resources/", StringComparison.Ordinal);
            prefabPath = (index >= 0 ? path.Substring(index + "Resources/".Length) : path).TrimEnd('/');
        }
    }

    /// <summary>
    /// Opens, hides and closes views: one instance per view class, loaded from its prefab once.
    /// View callbacks (OnUIInit, OnUIOpen, OnUIResume, OnUIHide, OnUIClose, WillUIPopup) are found by name.
    /// </summary>
    public static class UIManager
    {
        /// <summary>
        /// A hidden view keeps its inactive GameObject and stays in both views and order.
        /// </summary>
        private class Entry
        {
            public MonoBehaviour view;
            public bool hidden;
        }

        private static readonly Dictionary<Type, Entry> views = new Dictionary<Type, Entry>();
        /// <summary>
        /// Only this list changes on Raise; the transforms' sibling order is left as it is.
        /// </summary>
        private static readonly List<Type> order = new List<Type>();
        private static GameObject root;

        /// <summary>
        /// There are three paths. A hidden view is reactivated and gets OnUIResume. A view with no
        /// entry is created and gets OnUIPreload and OnUIInit before opening. A view that is
        /// already visible is only raised and gets OnUIOpen and the open event again.
        /// </summary>
        public static T OpenUI<T>(BaseEventArg arg = null) where T : MonoBehaviour
        {
            var entry = Find(typeof(T));
            if (entry != null && entry.hidden) {
                entry.hidden = false;
                entry.view.gameObject.SetActive(true);
                Raise(typeof(T), order);
                Call(entry.view, "OnUIResume", arg);
                EventManager.InvokeEvent(entry.view, new UIStateChangedArgs.OnUIResumeArg { uiKey = typeof(T).Name, uiTarget = entry.view.gameObject });
                return (T)entry.view;
            }
            if (entry == null) {
                var prefab = Resources.Load<GameObject>(UIManagerConfig.prefabPath + "/" + typeof(T).Name);
                var layer = GetUIRootComponent(typeof(T).GetCustomAttribute<UILayerAttribute>()?.layer ?? 0);
                // The prefab is found by the bare class name, so two views whose classes share a
                // name in different namespaces load the same prefab.
                var go = prefab != null ? UnityEngine.Object.Instantiate(prefab, layer) : new GameObject(typeof(T).Name);
                go.name = typeof(T).Name;
                go.transform.SetParent(layer, false);
                // A prefab without the component gets it added, so the view class still receives
                // its callbacks.
                var view = go.GetComponent<T>() ?? go.AddComponent<T>();
                // The view is registered before its first callbacks, so GetUIComponent<T> already
                // finds it inside OnUIPreload and OnUIInit.
                entry = views[typeof(T)] = new Entry { view = view };
                order.Add(typeof(T));
                Call(view, "OnUIPreload", arg);
                Call(view, "OnUIInit", arg);
            }
            Raise(typeof(T), order);
            Call(entry.view, "OnUIOpen", arg);
            EventManager.InvokeEvent(entry.view, new UIStateChangedArgs.OnUIOpenArg { uiKey = typeof(T).Name, uiTarget = entry.view.gameObject });
            return (T)entry.view;
        }

        /// <summary>
        /// Does nothing when the view is not open or is already hidden. OnUIHide runs while the
        /// object is still active. The view keeps its place in order, but BackRequest passes over
        /// it.
        /// </summary>
        public static void HideUI<T>(BaseEventArg arg = null) where T : MonoBehaviour
        {
            var entry = Find(typeof(T));
            if (entry == null || entry.hidden) {
                return;
            }
            entry.hidden = true;
            Call(entry.view, "OnUIHide", arg);
            entry.view.gameObject.SetActive(false);
        }

        public static void CloseUI<T>(BaseEventArg arg = null) where T : MonoBehaviour
        {
            var entry = Find(typeof(T));
            if (entry == null) {
                return;
            }
            // The entry is removed before OnUIClose runs, so during that callback GetUIComponent
            // returns null, and an OpenUI call would build a new instance. Destroy itself only
            // takes effect at the end of the frame.
            views.Remove(typeof(T));
            order.Remove(typeof(T));
            Call(entry.view, "OnUIClose", arg);
            UnityEngine.Object.Destroy(entry.view.gameObject);
        }

        /// <summary>
        /// Returns hidden views too; the result is null when the view was never opened, was closed,
        /// or was destroyed.
        /// </summary>
        public static T GetUIComponent<T>() where T : MonoBehaviour
        {
            var entry = Find(typeof(T));
            return entry == null ? null : (T)entry.view;
        }

        /// <summary>
        /// The back request: the top visible view that answers WillUIPopup gets it.
        /// </summary>
        public static bool BackRequest()
        {
            // Iterates over a copy, since a WillUIPopup handler may close views and change order.
            foreach (var type in Enumerable.Reverse(order).ToList()) {
                var entry = Find(type);
                // Call reports whether the method exists, not what it returns. A top view without
                // WillUIPopup is skipped, and the next one down gets the request.
                if (entry != null && !entry.hidden && Call(entry.view, "WillUIPopup", null)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The root of a UI layer: layer 0 is the root itself, a higher layer a child of it.
        /// </summary>
        public static Transform GetUIRootComponent(int index)
        {
            // Unity's null test also makes a new root if the old one was destroyed.
            if (root == null) {
                root = new GameObject("UIRoot");
                UnityEngine.Object.DontDestroyOnLoad(root);
            }
            if (index <= 0) {
                return root.transform;
            }
            // Searches direct children only. Layers are created the first time they are asked for.
            var layer = root.transform.Find("Layer" + index);
            if (layer == null) {
                layer = new GameObject("Layer" + index).transform;
                layer.SetParent(root.transform, false);
            }
            return layer;
        }

        public static List<GameObject> GetUIGameObjectsWithTag(string tag)
        {
            // The true argument includes inactive objects, so hidden views are searched, and the
            // root itself is checked too.
            return GetUIRootComponent(0).GetComponentsInChildren<Transform>(true)
                .Where(t => t.gameObject.CompareTag(tag)).Select(t => t.gameObject).ToList();
        }

        /// <summary>
        /// Forgets every view (a new run of the program starts with none open).
        /// </summary>
        public static void Clear()
        {
            views.Clear();
            order.Clear();
            root = null;
        }

        private static Entry Find(Type type)
        {
            // Unity's overloaded == makes a destroyed view read as null.
            if (views.TryGetValue(type, out var entry) && entry.view == null) {
                views.Remove(type);
                order.Remove(type);
                entry = null;
            }
            return entry;
        }

        private static void Raise(Type type, List<Type> list)
        {
            // Moves the type to the end; a type not yet in the list is simply appended.
            list.Remove(type);
            list.Add(type);
        }

        private static bool Call(MonoBehaviour view, string name, BaseEventArg arg)
        {
            // Takes the first method with that name and at most one parameter. Private methods
            // declared only in a base class are not returned by GetMethods, so they are never
            // called.
            var method = view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            if (method == null) {
                return false;
            }
            var parameters = method.GetParameters();
            // The argument is passed only when its runtime type fits the parameter, and otherwise
            // null is passed. For example, OnUIOpen(MyArg a) called with some other BaseEventArg,
            // or with none, receives null.
            object value = parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(arg) ? arg : null;
            // An exception thrown inside the callback reaches the caller wrapped in a
            // TargetInvocationException.
            method.Invoke(view, parameters.Length == 0 ? null : new[] { value });
            return true;
        }
    }
}
