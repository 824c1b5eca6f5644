// Stand-in for Unity's Image and RawImage (UnityEngine.UI): hold sprite/texture and fill settings; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Origin90
        {
            BottomLeft = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomRight = 3
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private int m_FillOrigin;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        // Kept within 0..1 as Unity does.
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp(value, 0f, 1f);
        }

        public int fillOrigin
        {
            get => m_FillOrigin;
            set => m_FillOrigin = value;
        }

        // The blank sprites here have no pixel size, so the element keeps its size.
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set => m_Texture = value;
        }
    }
}
