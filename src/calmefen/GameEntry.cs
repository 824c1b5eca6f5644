using System;
using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// One instance per component class, each on its own object kept across scenes. The instance is kept,
    /// so callers on every frame don't search the scene; a destroyed one is looked up or made again.
    /// </summary>
    public static class GameEntry
    {
        private static readonly Dictionary<Type, Component> instances = new Dictionary<Type, Component>();

        public static T GetComponentInstance<T>(bool createNew) where T : Component
        {
            instances.TryGetValue(typeof(T), out var kept);
            var instance = kept as T;
            if (instance == null) {
                instance = UnityEngine.Object.FindObjectOfType<T>();
            }
            if (instance == null || createNew) {
                var go = new GameObject(typeof(T).Name);
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            instances[typeof(T)] = instance;
            return instance;
        }

        public static void RemoveIntance<T>() where T : Component
        {
            instances.Remove(typeof(T));
            var instance = UnityEngine.Object.FindObjectOfType<T>();
            if (instance != null) {
                UnityEngine.Object.Destroy(instance.gameObject);
            }
        }
    }
}
