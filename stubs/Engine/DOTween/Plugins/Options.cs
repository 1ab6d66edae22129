// Stand-in for DOTween's plug-in option structs (DG.Tweening.Plugins.Options).
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }

    public struct ColorOptions
    {
        public bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        public RotateMode rotateMode;
        public AxisConstraint axisConstraint;
        public Vector3 up;
    }

    /// <summary>
    /// Unlike DOTween's PathOptions, this one has no orientation or look-at settings.
    /// </summary>
    public struct PathOptions
    {
        public PathMode mode;
        public bool isClosedPath;
        public AxisConstraint lockPositionAxis;
        public AxisConstraint lockRotationAxis;
    }
}
