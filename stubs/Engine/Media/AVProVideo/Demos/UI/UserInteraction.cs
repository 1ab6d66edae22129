// Stand-in for AVPro Video's demo UserInteraction: tells whether the user touched or clicked this frame.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo.Demos.UI
{
    public class UserInteraction : MonoBehaviour
    {
        public static bool IsUserInputThisFrame()
        {
            return Input.touchCount > 0 || Input.GetMouseButton(0);
        }
    }
}
