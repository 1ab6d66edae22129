// Stand-in for Unity's UI InputField: text is validated and limited as Unity does, fires onValueChanged on change and onEndEdit when editing ends; the label shows it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            EmailAddress
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private const string kEmailSpecialCharacters = "!#$%&'*+-/=?^_`{|}~";

        [SerializeField]
        protected Text m_TextComponent;

        [SerializeField]
        protected Graphic m_Placeholder;

        [SerializeField]
        private ContentType m_ContentType = ContentType.Standard;

        [SerializeField]
        private InputType m_InputType = InputType.Standard;

        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;

        [SerializeField]
        private CharacterValidation m_CharacterValidation = CharacterValidation.None;

        [SerializeField]
        private int m_CharacterLimit;

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [SerializeField]
        protected string m_Text = string.Empty;

        private bool m_Focused;
        private int m_CaretPosition;
        private int m_SelectAnchor;

        public char asteriskChar = '*';
        public bool readOnly;
        public bool shouldHideMobileInput;
        public float caretBlinkRate = 0.85f;
        public int caretWidth = 1;
        public bool customCaretColor;
        public Color caretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        public Color selectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        public OnValidateInput onValidateInput;
        public bool wasCanceled { get; private set; }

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
            get
            {
                if (m_OnEndEdit == null)
                {
                    m_OnEndEdit = new SubmitEvent();
                }
                return m_OnEndEdit;
            }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new OnChangeEvent();
                }
                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        // Setting a content type sets the line type, input type and validation it stands for, as Unity does.
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard:
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.None;
                        break;
                    case ContentType.Autocorrected:
                        m_InputType = InputType.AutoCorrect;
                        m_CharacterValidation = CharacterValidation.None;
                        break;
                    case ContentType.IntegerNumber:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Integer;
                        break;
                    case ContentType.DecimalNumber:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Decimal;
                        break;
                    case ContentType.Alphanumeric:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Alphanumeric;
                        break;
                    case ContentType.Name:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Name;
                        break;
                    case ContentType.EmailAddress:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.EmailAddress;
                        break;
                    case ContentType.Password:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Password;
                        m_CharacterValidation = CharacterValidation.None;
                        break;
                    case ContentType.Pin:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Password;
                        m_CharacterValidation = CharacterValidation.Integer;
                        break;
                }
                UpdateLabel();
            }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set
            {
                m_LineType = value;
                SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected);
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set
            {
                m_InputType = value;
                SetToCustom();
                UpdateLabel();
            }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set
            {
                m_CharacterValidation = value;
                SetToCustom();
            }
        }

        public bool multiLine
        {
            get { return m_LineType != LineType.SingleLine; }
        }

        public bool isFocused
        {
            get { return m_Focused; }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set
            {
                m_CaretPosition = Mathf.Clamp(value, 0, text.Length);
                m_SelectAnchor = m_CaretPosition;
            }
        }

        public int selectionAnchorPosition
        {
            get { return m_SelectAnchor; }
            set { m_SelectAnchor = Mathf.Clamp(value, 0, text.Length); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, text.Length); }
        }

        public string text
        {
            get { return m_Text ?? string.Empty; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        private void SetToCustom()
        {
            if (m_ContentType != ContentType.Custom)
            {
                m_ContentType = ContentType.Custom;
            }
        }

        private void SetToCustomIfContentTypeIsNot(params ContentType[] allowed)
        {
            foreach (ContentType type in allowed)
            {
                if (m_ContentType == type)
                {
                    return;
                }
            }
            SetToCustom();
        }

        private void SetText(string value, bool sendCallback)
        {
            if (text == value)
            {
                return;
            }
            if (value == null)
            {
                value = string.Empty;
            }
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine)
            {
                value = value.Replace("\n", string.Empty).Replace("\t", string.Empty);
            }
            if (onValidateInput != null || m_CharacterValidation != CharacterValidation.None)
            {
                string result = string.Empty;
                int count = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                for (int i = 0; i < count; i++)
                {
                    char c = onValidateInput != null ? onValidateInput(result, result.Length, value[i]) : Validate(result, result.Length, value[i]);
                    if (c != 0)
                    {
                        result += c;
                    }
                }
                m_Text = result;
            }
            else
            {
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            }
            m_CaretPosition = m_SelectAnchor = m_Text.Length;
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Text);
            }
            UpdateLabel();
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && pos == 0 && text.IndexOf('-') < 0)
                    {
                        return ch;
                    }
                    return (char)0;
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && pos == 0 && text.IndexOf('-') < 0)
                    {
                        return ch;
                    }
                    if ((ch == '.' || ch == ',') && text.IndexOf('.') < 0 && text.IndexOf(',') < 0)
                    {
                        return ch;
                    }
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                    {
                        return ch;
                    }
                    return (char)0;
                case CharacterValidation.Name:
                    if (char.IsLetter(ch))
                    {
                        return ch;
                    }
                    if ((ch == ' ' || ch == '\'') && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'')
                    {
                        return ch;
                    }
                    return (char)0;
                case CharacterValidation.EmailAddress:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                    {
                        return ch;
                    }
                    if (ch == '@' && text.IndexOf('@') < 0)
                    {
                        return ch;
                    }
                    if (kEmailSpecialCharacters.IndexOf(ch) >= 0)
                    {
                        return ch;
                    }
                    if (ch == '.' && (pos == 0 || text[pos - 1] != '.'))
                    {
                        return ch;
                    }
                    return (char)0;
            }
            return ch;
        }

        // What the label shows: the text, or one asterisk a character for a password.
        internal string DisplayText
        {
            get
            {
                if (m_InputType == InputType.Password)
                {
                    return new string(asteriskChar, text.Length);
                }
                return text;
            }
        }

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

        public void ForceLabelUpdate()
        {
            UpdateLabel();
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_Focused = true;
            wasCanceled = false;
        }

        public void DeactivateInputField()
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
            ActivateInputField();
        }

        public void MoveTextStart(bool shift)
        {
            m_CaretPosition = 0;
            if (!shift)
            {
                m_SelectAnchor = 0;
            }
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretPosition = text.Length;
            if (!shift)
            {
                m_SelectAnchor = m_CaretPosition;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!m_Focused)
            {
                ActivateInputField();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        // Typing as a person does: focus, the new text, then the end of editing; a listener's
        // exception is logged and the edit goes on.
        internal bool TypeText(string value)
        {
            if (!IsActive() || !IsInteractable() || readOnly)
            {
                return false;
            }
            ActivateInputField();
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
                DeactivateInputField();
            }
            catch (Exception e)
            {
                Player.LogException(e);
            }
            return true;
        }
    }
}
