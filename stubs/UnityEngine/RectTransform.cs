// Stand-in for Unity's RectTransform (UnityEngine): anchors, pivot, size and the rect they give inside the parent's rect.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_AnchoredPosition;
        private float m_PosZ;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }

        // A parent that is no RectTransform counts as a screen-sized rect centred on its origin (as a root canvas is).
        private Rect ParentRect
        {
            get
            {
                if (m_Parent is RectTransform p) return p.rect;
                return new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
            }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                var r = AnchorReference;
                return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_PosZ);
            }
            set
            {
                var r = AnchorReference;
                m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                m_PosZ = value.z;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            if (axis == Axis.Horizontal) m_SizeDelta.x = size - pr.width * (m_AnchorMax.x - m_AnchorMin.x);
            else m_SizeDelta.y = size - pr.height * (m_AnchorMax.y - m_AnchorMin.y);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_Pivot = r.m_Pivot;
                m_SizeDelta = r.m_SizeDelta;
                m_AnchoredPosition = r.m_AnchoredPosition;
                m_PosZ = r.m_PosZ;
            }
        }

        internal void Stretch()
        {
            m_AnchorMin = Vector2.zero;
            m_AnchorMax = Vector2.one;
            m_SizeDelta = Vector2.zero;
            m_AnchoredPosition = Vector2.zero;
        }

        // Replaces a GameObject's plain Transform with a RectTransform in place (as adding a UI component does).
        internal static RectTransform Ensure(GameObject go)
        {
            if (go.m_Transform is RectTransform existing) return existing;
            var old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go };
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children = old.m_Children;
            foreach (var child in rt.m_Children) child.m_Parent = rt;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.localPosition = old.m_LocalPosition;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Children = new System.Collections.Generic.List<Transform>();
            old.m_Destroyed = true;
            return rt;
        }
    }
}
