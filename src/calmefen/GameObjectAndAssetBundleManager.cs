using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Objects from the asset bundles, by bundle and asset name (loaded from the Resources path bundle/asset).
    /// </summary>
    public class GameObjectAndAssetBundleManager
    {
        public static readonly GameObjectAndAssetBundleManager Instance = new GameObjectAndAssetBundleManager();

        public Transform Spawn(string bundle, string asset)
        {
            return Object.Instantiate(Resources.Load<GameObject>(bundle + "/" + asset)).transform;
        }

        public void Despawn(Transform t, float delay = 0)
        {
            Object.Destroy(t.gameObject, delay);
        }
    }
}
