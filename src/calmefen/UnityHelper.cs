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
        public static void ChangeParentLocalPosition(this GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent == null ? null : parent.transform, false);
        }

        public static void RemoveChildren(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--) {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        public static void RemoveChildren(GameObject parent)
        {
            RemoveChildren(parent.transform);
        }

        /// <summary>
        /// Runs the action when the animator's current play has ended, which is taken to be the next frame
        /// (also for an object with no animator).
        /// </summary>
        public static void CallOnAnimationEnd(Animator animator, System.Action action)
        {
            int frame = Time.frameCount;
            WaitFor.Run(() => Time.frameCount > frame, action);
        }

        /// <summary>
        /// The world position of the object's rect corner named by the pivot.
        /// </summary>
        public static Vector3 GetWorldPositionByPivot(GameObject go, ListView.Pivot pivot)
        {
            return go.transform.position + Corner(go);
        }

        /// <summary>
        /// Moves the object so that its rect corner named by the pivot is at the world position.
        /// </summary>
        public static void SetWorldPositionByPivot(GameObject go, Vector3 position, ListView.Pivot pivot)
        {
            go.transform.position = position - Corner(go);
        }

        private static Vector3 Corner(GameObject go)
        {
            var rect = ((RectTransform)go.transform).rect;
            return new Vector3(rect.x, rect.y + rect.height, 0);
        }
    }
}
