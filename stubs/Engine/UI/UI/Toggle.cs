// Stand-in for Unity's UI Toggle and ToggleGroup: isOn fires onValueChanged and follows the group's one-on rule.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;

        [SerializeField]
        private ToggleGroup m_Group;

        [SerializeField]
        private bool m_IsOn;

        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new ToggleEvent();
                }
                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                // Unity's setter also moves the toggle's registration from the old group to the
                // new one and replays the on/off effect; this stub only stores the field.
                m_Group = value;
                if (m_Group != null && m_IsOn && IsActive())
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            PlayEffect();
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void PlayEffect()
        {
            if (graphic != null)
            {
                // Unity fades the graphic with CrossFadeAlpha unless toggleTransition is None;
                // this stub has no transition and sets the alpha at once.
                graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            }
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        // The group's members are its toggles that are active and enabled, in scene order.
        private List<Toggle> Members()
        {
            List<Toggle> members = new List<Toggle>();
            foreach (Toggle toggle in UIHierarchy.ActiveComponents<Toggle>())
            {
                if (toggle.group == this && toggle.IsActive())
                {
                    members.Add(toggle);
                }
            }
            return members;
        }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not part of this group; this stub
        /// makes no such check and switches off every other member.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in Members())
            {
                if (other == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (Toggle toggle in Members())
            {
                if (toggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            List<Toggle> on = new List<Toggle>();
            foreach (Toggle toggle in Members())
            {
                if (toggle.isOn)
                {
                    on.Add(toggle);
                }
            }
            return on;
        }

        // With switch-off not allowed, one toggle is on: the first if none is, the first on if several are.
        public void EnsureValidState()
        {
            List<Toggle> members = Members();
            if (!m_AllowSwitchOff && !AnyTogglesOn() && members.Count != 0)
            {
                members[0].isOn = true;
                NotifyToggleOn(members[0]);
            }
            List<Toggle> on = new List<Toggle>(ActiveToggles());
            if (on.Count > 1)
            {
                Toggle first = on[0];
                foreach (Toggle toggle in on)
                {
                    if (toggle != first)
                    {
                        toggle.isOn = false;
                    }
                }
            }
        }

        private void Start()
        {
            EnsureValidState();
        }
    }
}
