// Stand-in for Unity's ScrollRect and Scrollbar (UnityEngine.UI): the vertical scroll position is read from and written to the content's place in the view.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // The view is the ScrollRect's own rect.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        /// <summary>
        /// Only stored in this stub. Unity's ScrollRect uses it in LateUpdate to clamp the content
        /// (Clamped) or spring it back (Elastic); nothing here ever moves the content by itself.
        /// </summary>
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [NonSerialized] private UnityAction<float> m_OnBar;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public bool horizontal
        {
            get => m_Horizontal;
            set => m_Horizontal = value;
        }

        public MovementType movementType
        {
            get => m_MovementType;
            set => m_MovementType = value;
        }

        // Moving the scrollbar scrolls the view (1 = top), as in Unity.
        public Scrollbar verticalScrollbar
        {
            get => m_VerticalScrollbar;
            set
            {
                Unlisten();
                m_VerticalScrollbar = value;
                if (IsActive()) Listen();
            }
        }

        // 0: the content's bottom at the view's bottom, 1: its top at the view's top.
        public float verticalNormalizedPosition
        {
            get
            {
                if (!Extents(out var viewMin, out var viewSize, out var contentMin, out var contentSize)) return 0f;
                float hidden = contentSize - viewSize;
                if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
                return (viewMin - contentMin) / hidden;
            }
            set
            {
                // A change under 0.01 units (or a NaN value) leaves the content where it is.
                if (!Extents(out var viewMin, out var viewSize, out var contentMin, out var contentSize)) return;
                float delta = viewMin - value * (contentSize - viewSize) - contentMin;
                if (!(Math.Abs(delta) > 0.01f)) return;
                var ap = m_Content.anchoredPosition;
                ap.y += delta;
                // Unlike Unity, whose LateUpdate then sets the vertical scrollbar's value to match
                // the new position, the scrollbar here keeps its old value when the content is
                // moved through this setter.
                m_Content.anchoredPosition = ap;
            }
        }

        protected override void OnEnable() => Listen();

        protected override void OnDisable() => Unlisten();

        private void Listen()
        {
            if (m_VerticalScrollbar == null) return;
            m_OnBar ??= v => verticalNormalizedPosition = v;
            m_VerticalScrollbar.onValueChanged.RemoveListener(m_OnBar);
            m_VerticalScrollbar.onValueChanged.AddListener(m_OnBar);
        }

        private void Unlisten()
        {
            if (m_VerticalScrollbar != null && m_OnBar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(m_OnBar);
        }

        // Vertical extents of the view and the content, in the content's parent space.
        private bool Extents(out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0f;
            if (m_Content == null) return false;
            var view = (RectTransform)transform;
            var vr = view.rect;
            Vector3 a = view.LocalToWorld(new Vector3(vr.x, vr.y, 0f)), b = view.LocalToWorld(new Vector3(vr.x, vr.y + vr.height, 0f));
            var space = m_Content.m_Parent;
            if (space != null)
            {
                a = space.WorldToLocal(a);
                b = space.WorldToLocal(b);
            }
            viewMin = Math.Min(a.y, b.y);
            viewSize = Math.Abs(b.y - a.y);
            var cr = m_Content.rect;
            float s = m_Content.localScale.y, y = m_Content.localPosition.y;
            float c0 = y + cr.y * s, c1 = y + (cr.y + cr.height) * s;
            contentMin = Math.Min(c0, c1);
            contentSize = Math.Abs(c1 - c0);
            return true;
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        // Kept within 0..1; a change raises onValueChanged.
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, 0f, 1f);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
