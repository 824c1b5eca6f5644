using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Hierarchy helpers.
    /// </summary>
    public static class UnityHelper
    {
        public static void ChangeParent(GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent == null ? null : parent.transform, true);
        }

        /// <summary>
        /// Moves the child under the parent, keeping its local position, rotation and scale.
        /// </summary>
        public static void ChangeParentLocalPosition(GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent == null ? null : parent.transform, false);
        }

        public static void RemoveChildren(GameObject parent)
        {
            RemoveChildren(parent.transform);
        }

        public static void RemoveChildren(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--) {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }
    }
}
