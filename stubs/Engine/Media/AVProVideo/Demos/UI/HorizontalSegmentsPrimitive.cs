// Stand-in for AVPro Video's demo HorizontalSegmentsPrimitive: keeps the timeline segments it is given; draws nothing.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo.Demos.UI
{
    public class HorizontalSegmentsPrimitive : MonoBehaviour
    {
        public float[] Segments { get; set; }
    }
}
