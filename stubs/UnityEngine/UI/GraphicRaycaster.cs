// Stand-in for Unity's GraphicRaycaster (UnityEngine.UI): marks a canvas as taking pointer input; no pointer exists here.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : EventSystems.UIBehaviour
    {
    }
}
