/*
 * Answer slot for one expected digit: it accepts a single drop, only from a PanelNumber drag,
 * keeps the dragged copy as its child at local zero, and asks FallingBlocksLogic to check all
 * slots.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

namespace FallingBalls
{
    public class SolutionNumber : MonoBehaviour, IDropHandler
    {
        public string number;
        public bool solved = false;

        public void SetNumber(string numberStr)
        {
            number = numberStr;
        }

        public bool RightAnswer()
        {
            DragableNumber[] numbers = transform.GetComponentsInChildren<DragableNumber>();
            foreach (DragableNumber num in numbers)
            {
                // Every DragableNumber child must show exactly the expected digit; a slot with no
                // such child counts as right.
                if (num.numberText.text != number)
                {
                    return false;
                }
            }
            return true;
        }


        public void OnDrop(PointerEventData data)
        {
            // Once filled, a slot ignores later drops until it is destroyed and rebuilt.
            if (solved)
                return;

            if (data.pointerDrag != null && data.pointerDrag.GetComponent<PanelNumber>())
            {
                solved = true;
                PanelNumber numberDrop = data.pointerDrag.GetComponent<PanelNumber>();
                if (numberDrop != null)
                {
                    numberDrop.dragRect.SetParent(this.transform);
                    numberDrop.dragRect.localPosition = Vector3.zero;
                }

                FallingBlocksLogic fallingBlock = FindObjectOfType<FallingBlocksLogic>();

                if (fallingBlock != null)
                {
                    fallingBlock.CheckAnswer();
                }
            }
        }
    }
}
