// Stand-in for Unity's event data (BaseEventData, PointerEventData, RaycastResult): plain values.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Event payloads are kept as plain properties. BaseEventData has no Use method, used flag or
    /// selectedObject here, unlike Unity, so a handler cannot mark an event as taken.
    /// </summary>
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public BaseInputModule currentInputModule
        {
            get { return m_EventSystem != null ? m_EventSystem.currentInputModule : null; }
        }
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public class AxisEventData : BaseEventData
    {
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }

        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveVector = Vector2.zero;
            moveDir = MoveDirection.None;
        }
    }

    /// <summary>
    /// Unity's RaycastResult also has isValid, worldNormal and sortingLayer, and none of these
    /// exist here.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public void Clear()
        {
            this = new RaycastResult();
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            position = Vector2.zero;
            delta = Vector2.zero;
            pressPosition = Vector2.zero;
            clickTime = 0f;
            clickCount = 0;
            scrollDelta = Vector2.zero;
            useDragThreshold = true;
            dragging = false;
            button = InputButton.Left;
        }

        /// <summary>
        /// Unity's PointerEventData also keeps a hovered list of objects under the pointer, which
        /// this class lacks.
        /// </summary>
        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        private GameObject m_PointerPress;

        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set
            {
                if (m_PointerPress == value)
                {
                    return;
                }
                lastPress = m_PointerPress;
                m_PointerPress = value;
            }
        }

        public Camera pressEventCamera
        {
            get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; }
        }

        public override string ToString()
        {
            return "<b>Position</b>: " + position + "\n<b>pointerEnter</b>: " + pointerEnter
                + "\n<b>pointerPress</b>: " + pointerPress + "\n<b>pointerDrag</b>: " + pointerDrag;
        }
    }
}
