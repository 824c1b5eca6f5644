// Stand-in for Unity's InputField (UnityEngine.UI): holds the text typed into it.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }
}
