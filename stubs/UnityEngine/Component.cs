// Stand-in for Unity's Component (UnityEngine): the link to its GameObject and the forwarding GetComponent family.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.m_Transform;

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject == null ? default : m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject?.GetComponent(type);

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);

        public Component GetComponentInParent(Type type, bool includeInactive = false) => m_GameObject.GetComponentInParent(type, includeInactive);

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
    }
}
