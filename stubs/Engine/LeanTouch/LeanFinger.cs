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

        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;

        /// <summary>No UI raycasts are made, so a finger is never over the GUI.</summary>
        public bool IsOverGui => false;

        public Vector3 GetWorldPosition(float distance, Camera camera = null) => ToWorld(ScreenPosition, distance, camera);

        public Vector3 GetLastWorldPosition(float distance, Camera camera = null) => ToWorld(LastScreenPosition, distance, camera);

        public Vector3 GetStartWorldPosition(float distance, Camera camera = null) => ToWorld(StartScreenPosition, distance, camera);

        static Vector3 ToWorld(Vector2 screen, float distance, Camera camera)
        {
            if (camera == null) camera = Camera.main;
            if (camera == null) return Vector3.zero;
            return camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, distance));
        }
    }
}
