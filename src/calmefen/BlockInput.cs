using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Blocks all UI input for a while.
    /// </summary>
    public class BlockInput
    {
        public static readonly BlockInput Instance = new BlockInput();

        float unlockTime;

        public bool isLocked { get { return Time.time < unlockTime; } }

        /// <summary>
        /// Input stays blocked for the given seconds, or longer when an earlier lock lasts longer.
        /// </summary>
        public void LockUI(float seconds)
        {
            unlockTime = Mathf.Max(unlockTime, Time.time + seconds);
        }
    }

    /// <summary>
    /// Objects from the asset bundles, by bundle and asset name (here the Resources path bundle/asset).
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
