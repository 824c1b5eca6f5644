// Stand-in for Unity's Text (UnityEngine.UI): holds the string and its layout settings; its preferred size comes from a plain font metric.
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }

        public bool resizeTextForBestFit
        {
            get => m_BestFit;
            set => m_BestFit = value;
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get => m_HorizontalOverflow;
            set => m_HorizontalOverflow = value;
        }

        public VerticalWrapMode verticalOverflow
        {
            get => m_VerticalOverflow;
            set => m_VerticalOverflow = value;
        }

        // No font exists here: a character is half the font size wide (one from U+1100 on, CJK and such, the whole
        // size) and a line is the font size high. The width is the widest line's; the height counts lines, wrapped at
        // the element's width when horizontalOverflow is Wrap.
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (var line in m_Text.Split('\n')) widest = Math.Max(widest, LineWidth(line));
                return widest;
            }
        }

        public float preferredHeight
        {
            get
            {
                float wrapAt = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (var line in m_Text.Split('\n'))
                {
                    float w = LineWidth(line);
                    lines += wrapAt > 0f && w > wrapAt ? (int)Math.Ceiling(w / wrapAt) : 1;
                }
                return lines * m_FontSize;
            }
        }

        private float LineWidth(string line)
        {
            float w = 0f;
            foreach (char c in line) w += (c >= 0x1100 ? 1f : 0.5f) * m_FontSize;
            return w;
        }
    }
}
