// Stand-in for Unity's Graphic and MaskableGraphic (UnityEngine.UI): colour and rect of a UI element; nothing draws.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
