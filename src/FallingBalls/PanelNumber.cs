/*
 * Acts as a drag source for one digit: every drag creates a fresh DragableNumber copy under
 * numberParent with this panel's text and moves it with the pointer. If a SolutionNumber takes the
 * drop, the copy is reparented to local zero; otherwise it is destroyed when the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace FallingBalls
{
    public class PanelNumber : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform numberParent;
        public GameObject dragablePrefab;
        public Text numberText;

        //move prefab
        public RectTransform dragRect;


        void Start()
        {
            // Replaces any inspector value with the first Text on this object or its children.
            numberText = GetComponentInChildren<Text>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            SoundManager.instance.PlaySelect();

            GameObject newNumber = Instantiate(dragablePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            newNumber.transform.SetParent(numberParent);
            dragRect = newNumber.GetComponent<RectTransform>();
            dragRect.localScale = Vector3.one;

            newNumber.GetComponent<DragableNumber>().SetNumberText(numberText.text);

            SetDraggedPosition(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            SetDraggedPosition(eventData);
        }

        private void SetDraggedPosition(PointerEventData data)
        {
            if (dragRect == null)
            {
                return;
            }

            Vector3 globalMousePos;

            // Projects the pointer's screen point onto the dragged rect's plane through the camera
            // that received the press.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(dragRect, data.position, data.pressEventCamera, out globalMousePos);
            dragRect.position = globalMousePos;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (SoundManager.instance != null)
            {
                SoundManager.instance.PlayPutDown();
            }

            // The drop event comes before the end of the drag, so a copy already placed by a slot
            // sits at local zero here and is kept.
            if (dragRect != null && dragRect.localPosition != Vector3.zero)
            {
                Destroy(dragRect.gameObject);
            }
        }
    }
}
