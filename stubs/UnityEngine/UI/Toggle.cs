// Stand-in for Unity's Toggle and ToggleGroup (UnityEngine.UI): on/off state with change events; a group keeps at most one toggle on.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group == value) return;
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (m_Group != null && IsActive()) m_Group.Register(this);
                if (m_Group != null && m_IsOn && IsActive()) m_Group.TurnOthersOff(this);
            }
        }

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        // In an active group that may not be switched off, the one toggle that is on stays on.
        internal void Set(bool value, bool notify)
        {
            if (!value && m_IsOn && m_Group != null && m_Group.IsActive() && IsActive() && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this))
                return;
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (value && m_Group != null && m_Group.IsActive() && IsActive()) m_Group.TurnOthersOff(this);
            if (notify) m_OnValueChanged.Invoke(m_IsOn);
        }

        protected override void OnEnable()
        {
            if (m_Group == null) return;
            m_Group.Register(this);
            if (m_IsOn) m_Group.TurnOthersOff(this);
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.Unregister(this);
        }
    }

    /// <summary>
    /// Unlike Unity's ToggleGroup, this group never switches a toggle on by itself. Unity's group
    /// turns its first registered toggle on at Start when allowSwitchOff is off and none is on.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get => m_AllowSwitchOff;
            set => m_AllowSwitchOff = value;
        }

        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.FindAll(t => t.isOn);

        internal void Register(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle) => m_Toggles.Remove(toggle);

        internal bool AnyOtherOn(Toggle toggle) => m_Toggles.Exists(t => t != toggle && t.isOn);

        internal void TurnOthersOff(Toggle toggle)
        {
            foreach (var t in m_Toggles.ToArray())
                if (t != toggle && t.isOn) t.Set(false, true);
        }
    }
}
