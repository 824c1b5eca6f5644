// Stand-in for Unity's Behaviour (UnityEngine): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) SceneRuntime.Sync(mb);
            }
        }
    }
}
