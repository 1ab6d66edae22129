// Stand-in for the project's modified copy of Lean Touch's LeanSideCamera2D: a finger drag pans the camera sideways (while getPan), a pinch zooms it, both kept within the limits.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanSideCamera2D : MonoBehaviour
    {
        /// <summary>The camera moved; this object's camera, else the main camera.</summary>
        public Camera Camera;

        /// <summary>Smallest orthographic size (closest zoom).</summary>
        public float Minimum = 5f;

        /// <summary>Largest orthographic size (farthest zoom).</summary>
        public float Maximum = 15f;

        /// <summary>Panning with a finger is on.</summary>
        public bool getPan = true;

        /// <summary>World x of the left edge that the view may show.</summary>
        public float RefXMin = 3.1f;

        /// <summary>World x of the right edge that the view may show.</summary>
        public float RefXMax = 143.5f;

        void Awake()
        {
            FindCamera();
        }

        void FindCamera()
        {
            if (Camera == null) Camera = GetComponent<Camera>();
            if (Camera == null) Camera = Camera.main;
        }

        void Update()
        {
            FindCamera();
            if (Camera == null) return;

            var fingers = new List<LeanFinger>();
            foreach (LeanFinger f in LeanTouch.Fingers) if (f.Set && !f.IsOverGui) fingers.Add(f);
            if (fingers.Count == 0) return;

            Transform camTransform = Camera.transform;
            Vector3 position = camTransform.position;
            float size = Camera.orthographicSize;
            bool moved = false;

            float pinch = LeanGesture.GetPinchScale(fingers);
            if (pinch != 1f)
            {
                size = Mathf.Clamp(size / pinch, Minimum, Maximum);
                Camera.orthographicSize = size;
                moved = true;
            }

            if (getPan)
            {
                Vector2 last = LeanGesture.GetLastScreenCenter(fingers), now = LeanGesture.GetScreenCenter(fingers);
                if (last != now)
                {
                    // The world point under the fingers stays under them.
                    Vector3 delta = Camera.ScreenToWorldPoint(last) - Camera.ScreenToWorldPoint(now);
                    position.x += delta.x;
                    moved = true;
                }
            }

            if (moved) camTransform.position = CheckPositionForOrhtoSize(position, size);
        }

        /// <summary>The position moved sideways so that a view of that orthographic size stays between RefXMin and RefXMax (centred when it is wider).</summary>
        public Vector3 CheckPositionForOrhtoSize(Vector3 pos, float orthoSize)
        {
            float aspect = Camera != null ? Camera.aspect : (float)Screen.width / Screen.height;
            float half = orthoSize * aspect;
            float min = RefXMin + half, max = RefXMax - half;
            pos.x = min <= max ? Mathf.Clamp(pos.x, min, max) : (RefXMin + RefXMax) / 2f;
            return pos;
        }
    }
}
