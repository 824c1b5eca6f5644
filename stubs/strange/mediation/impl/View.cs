// Stands in for StrangeIoC's View (strange.extensions.mediation.impl): the MonoBehaviour base of Strange views (ContextView derives from it).
namespace strange.extensions.mediation.impl
{
	public class View : UnityEngine.MonoBehaviour
	{
	}
}
