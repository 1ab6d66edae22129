using UnityEngine;
using UnityEngine.UI;

namespace FallingBalls
{
    /// <summary>
    /// Only sets the ball tint; no other state is kept.
    /// </summary>
    public class DownBall : MonoBehaviour
    {
        public Image ballImage; // each block is solution block
        // instatiate each downBall - Color its using.
        public void SetBallColor(Color ballColor)
        {
            ballImage.color = ballColor;
        }
    }
}
