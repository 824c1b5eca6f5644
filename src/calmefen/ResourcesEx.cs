using System;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Loads an asset by its Resources path.
    /// </summary>
    public static class ResourcesEx
    {
        public static T LoadResourcesOrLocal<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        public static UnityEngine.Object LoadResourcesOrLocal(string path)
        {
            return Resources.Load(path);
        }

        public static UnityEngine.Object LoadResourcesOrLocal(string path, Type type)
        {
            return Resources.Load(path, type);
        }

        /// <summary>
        /// Unloads the asset bundle loaded for the path; assets load through Resources, not bundles, so there is nothing to unload.
        /// </summary>
        public static void UnloadAssetBundle(this MonoBehaviour owner, string path, bool unloadAllLoadedObjects)
        {
        }
    }
}
