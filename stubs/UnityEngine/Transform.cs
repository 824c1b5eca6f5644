// Stand-in for Unity's Transform (UnityEngine): parent/child hierarchy, sibling order, local and world position/rotation/scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        protected internal Transform()
        {
        }

        public virtual Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.LocalToWorld(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.WorldToLocal(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => m_LocalRotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale
        {
            get => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        // A point in this transform's local space, in world space.
        internal Vector3 LocalToWorld(Vector3 p)
        {
            var q = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? q : m_Parent.LocalToWorld(q);
        }

        internal Vector3 WorldToLocal(Vector3 w)
        {
            var q = m_Parent == null ? w : m_Parent.WorldToLocal(w);
            var r = Quaternion.Inverse(m_LocalRotation) * (q - localPosition);
            return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // ---- hierarchy ----
        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            for (var p = parent; p != null; p = p.m_Parent)
                if (ReferenceEquals(p, this))
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or its descendant.");
                    return;
                }
            SetParentNoSync(parent, worldPositionStays);
            // Unity also sends OnTransformParentChanged to the moved object's scripts and
            // OnTransformChildrenChanged to the old and new parents; this stub only brings each
            // script's Awake/OnEnable/OnDisable state up to date.
            SceneRuntime.SyncTree(m_GameObject);
        }

        internal void SetParentNoSync(Transform parent, bool worldPositionStays)
        {
            Vector3 wp = default, ws = default;
            Quaternion wr = default;
            if (worldPositionStays)
            {
                wp = position;
                wr = rotation;
                ws = lossyScale;
            }
            if (m_Parent != null)
            {
                m_GameObject.m_SceneHandle = m_Parent.root.m_GameObject.m_SceneHandle;
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            else if (m_GameObject.m_SceneHandle == 0) m_GameObject.m_SceneHandle = SceneManagement.SceneManager.HandleForNewObjects;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public Transform Find(string n)
        {
            if (n == null) throw new ArgumentNullException(nameof(n));
            var current = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var child in current.m_Children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            // For an object with no parent this stub always gives 0, while Unity gives the
            // object's place among its scene's root objects.
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Unity also reorders root objects within their scene; here a call on an object with
            // no parent does nothing.
            if (m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
        }

        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }
    }
}
