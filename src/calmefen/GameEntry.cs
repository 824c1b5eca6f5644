using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// One instance per component class, each on its own object kept across scenes.
    /// </summary>
    public static class GameEntry
    {
        public static T GetComponentInstance<T>(bool createNew) where T : Component
        {
            var instance = Object.FindObjectOfType<T>();
            if (instance == null || createNew) {
                var go = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }

        public static void RemoveIntance<T>() where T : Component
        {
            var instance = Object.FindObjectOfType<T>();
            if (instance != null) {
                Object.Destroy(instance.gameObject);
            }
        }
    }
}
