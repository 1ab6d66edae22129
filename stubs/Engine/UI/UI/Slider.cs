// Stand-in for Unity's UI Slider: values clamp and fire onValueChanged on change; a pointer on a Slider sets the value from its place along the rect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public Direction direction = Direction.LeftToRight;

        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        protected float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new SliderEvent();
                }
                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get
            {
                if (Mathf.Approximately(m_MinValue, m_MaxValue))
                {
                    return 0f;
                }
                return Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private float ClampValue(float input)
        {
            return Mathf.Clamp(input, m_MinValue, m_MaxValue);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            // There is no wholeNumbers rounding, and no fill or handle rect moves. Unity's slider
            // rounds when wholeNumbers is on and updates those visuals.
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                onValueChanged.Invoke(newValue);
            }
        }

        // The pointer's place along the slider's own rect sets the value.
        private void UpdateDrag(PointerEventData eventData)
        {
            // Unity measures along the handle or fill area instead and keeps the pointer's offset
            // when the handle itself is pressed. Here every press jumps to the pointer.
            RectTransform rt = transform as RectTransform;
            if (rt == null)
            {
                return;
            }
            Rect r = rt.rect;
            bool horizontal = direction == Direction.LeftToRight || direction == Direction.RightToLeft;
            float length = horizontal ? r.width : r.height;
            if (length <= 0f)
            {
                return;
            }
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local);
            float t = Mathf.Clamp01(horizontal ? (local.x - r.xMin) / length : (local.y - r.yMin) / length);
            if (direction == Direction.RightToLeft || direction == Direction.TopToBottom)
            {
                t = 1f - t;
            }
            normalizedValue = t;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            UpdateDrag(eventData);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }
    }
}
