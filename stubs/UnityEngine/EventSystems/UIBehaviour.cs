// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): the base of UI components, a MonoBehaviour with overridable messages.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        // Enabled on an active object.
        public virtual bool IsActive() => enabled && gameObject != null && gameObject.activeInHierarchy;
    }
}
