// Stand-in for Unity's Selectable and Button (UnityEngine.UI): interactable state and the click event; a click is onClick.Invoke().
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }
    }
}
