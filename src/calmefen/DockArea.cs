using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Keeps a widget docked to its area, this far from the area's edge.
    /// </summary>
    public class DockArea : MonoBehaviour
    {
        public Vector3 margin;
    }
}
