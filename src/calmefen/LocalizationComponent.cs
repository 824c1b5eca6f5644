using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Shows the text of its key in the Text beside it.
    /// </summary>
    public class LocalizationComponent : MonoBehaviour
    {
        [SerializeField] private string _languageKey;

        public string languageKey
        {
            get { return _languageKey; }
            set
            {
                _languageKey = value;
                GetComponent<Text>().text = calmefen.Base.Localization.GetText(value);
            }
        }

        void OnEnable()
        {
            languageKey = _languageKey;
        }
    }
}
