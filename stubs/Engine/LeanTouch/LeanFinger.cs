// Stand-in for Lean Touch's LeanFinger: one finger's screen positions, age and this frame's down/up/tap/swipe flags.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        /// <summary>The touch's fingerId, or -1 for the mouse.</summary>
        public int Index;

        /// <summary>Seconds since the finger went down.</summary>
        public float Age;

        /// <summary>True while the finger touches the screen.</summary>
        public bool Set;

        /// <summary>True in the frame the finger went down.</summary>
        public bool Down;

        /// <summary>True in the frame the finger was released.</summary>
        public bool Up;

        /// <summary>True in the frame of a short release that barely moved.</summary>
        public bool Tap;

        /// <summary>True in the frame of a short release that moved at least the swipe distance.</summary>
        public bool Swipe;

        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        internal bool seen;

        /// <summary>No UI raycasts are made, so a finger is never over the GUI.</summary>
        public bool IsOverGui => false;
    }
}
