using UnityEngine;
using UnityEngine.UI;

namespace FallingBalls
{
    public class DragableNumber : MonoBehaviour
    {
        public Image blockImage; // dragable number image
        public Text numberText; // dragable number text
        public RectTransform rectTrans; // our interactive object at all, value set in editor
        public bool clueNumber; // does it belongs to clue.

        public void SetNumberText(string text)
        {
            numberText.text = text;
        }

        /// <summary>
        /// Marks this as a clue copy and halves the opacity of block and text, keeping their RGB.
        /// </summary>
        public void SetHalfAlpha()
        {
            clueNumber = true;
            blockImage.color = new Color(blockImage.color.r, blockImage.color.g, blockImage.color.b, .5f);
            numberText.color = new Color(numberText.color.r, numberText.color.g, numberText.color.b, .5f);
        }
    }
}
