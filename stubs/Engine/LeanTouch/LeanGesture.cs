// Stand-in for Lean Touch's LeanGesture: the centre, movement and pinch of a group of fingers.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public static class LeanGesture
    {
        public static Vector2 GetScreenCenter(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count == 0) return Vector2.zero;
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in fingers) sum += f.ScreenPosition;
            return sum / fingers.Count;
        }

        public static Vector2 GetLastScreenCenter(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count == 0) return Vector2.zero;
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in fingers) sum += f.LastScreenPosition;
            return sum / fingers.Count;
        }

        /// <summary>How much the fingers spread since last frame: above 1 apart, below 1 together; 1 for fewer than two.</summary>
        public static float GetPinchScale(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count < 2) return 1f;
            Vector2 center = GetScreenCenter(fingers), lastCenter = GetLastScreenCenter(fingers);
            float now = 0f, last = 0f;
            foreach (LeanFinger f in fingers)
            {
                now += Vector2.Distance(f.ScreenPosition, center);
                last += Vector2.Distance(f.LastScreenPosition, lastCenter);
            }
            return last > 0f && now > 0f ? now / last : 1f;
        }
    }
}
