// Stand-in for Unity's UI InputField: fires onValueChanged on change and onEndEdit when editing ends; the label shows the text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password,
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected Text m_TextComponent;

        [SerializeField]
        protected Graphic m_Placeholder;

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private InputType m_InputType = InputType.Standard;

        private bool m_Focused;

        public char asteriskChar = '*';

        public InputType inputType
        {
            get { return m_InputType; }
            set
            {
                m_InputType = value;
                UpdateLabel();
            }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); }
            set { m_OnValueChanged = value; }
        }

        // A single-line field drops line breaks and tabs, as Unity's does.
        public string text
        {
            get { return m_Text ?? string.Empty; }
            set
            {
                value = (value ?? string.Empty).Replace("\0", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
                if (text == value)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(m_Text);
                UpdateLabel();
            }
        }

        // What the label shows: the text, or one asterisk a character for a password.
        internal string DisplayText => m_InputType == InputType.Password ? new string(asteriskChar, text.Length) : text;

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = DisplayText;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(text);
            }
        }

        private void Activate()
        {
            // Focus starts at once here. Unity's field takes focus on its next update and opens
            // the touch keyboard where there is one.
            if (IsActive() && IsInteractable())
            {
                m_Focused = true;
            }
        }

        private void Deactivate()
        {
            if (!m_Focused)
            {
                return;
            }
            m_Focused = false;
            onEndEdit.Invoke(text);
        }

        public override void Select()
        {
            base.Select();
            Activate();
        }

        /// <summary>
        /// Does nothing here. In Unity it moves the caret to the start of the text and extends the
        /// selection when shift is true.
        /// </summary>
        public void MoveTextStart(bool shift)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Activate();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Activate();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            Activate();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            Deactivate();
            base.OnDeselect(eventData);
        }

        // Typing as a person does: focus, the new text, then the end of editing; a listener's
        // exception is logged and the edit goes on.
        internal bool TypeText(string value)
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            Activate();
            try
            {
                text = value;
            }
            catch (Exception e)
            {
                Player.LogException(e);
            }
            try
            {
                Deactivate();
            }
            catch (Exception e)
            {
                Player.LogException(e);
            }
            return true;
        }
    }
}
