// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current event system; no input devices exist here.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}
