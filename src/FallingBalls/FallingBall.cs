using UnityEngine;
using UnityEngine.UI;

namespace FallingBalls
{
    public class FallingBall : MonoBehaviour
    {
        public RectTransform rectTrans; // falling ball value should be set in the editor
        public Text ballText; // text value -- one number of the falling block
        public Image ballImage; // image of the ball
        public int exNo; // which example does it belong to
        public float animDuration = 1f; // falling speed

        public void SetExNo(int number)
        {
            exNo = number;
        }

        public void SetBallType(string ballType, Color ballColor)
        {
            ballText.text = ballType;
            ballImage.color = ballColor;
        }

        /// <summary>
        /// The ball stays in the scene one more second before it is removed.
        /// </summary>
        public void DestroyInTime()  // call it when missed the ball -- do it after certain amount of time
        {
            // Invoke finds DestroyBall by name, so renaming that method breaks this without a
            // compile error.
            Invoke("DestroyBall", 1f);
        }

        private void DestroyBall()
        {
            Destroy(gameObject);
        }
    }
}
