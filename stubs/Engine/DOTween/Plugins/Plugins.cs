// Stand-in for DOTween's value plug-ins: how each value type is read, offset and interpolated.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    internal abstract class TweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        public abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract void Evaluate(TweenerCore<T1, T2, TPlugOptions> t, float eased, int incrementalLoops, bool callbacks);

        public virtual float Distance(TweenerCore<T1, T2, TPlugOptions> t)
        {
            return 0f;
        }
    }

    internal class FloatPlugin : TweenPlugin<float, float, FloatOptions>
    {
        public override float ConvertToStartValue(TweenerCore<float, float, FloatOptions> t, float value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<float, float, FloatOptions> t)
        {
            t.endValue = t.startValue + t.endValue;
        }

        public override void SetChangeValue(TweenerCore<float, float, FloatOptions> t)
        {
            t.changeValue = t.endValue - t.startValue;
        }

        public override void Evaluate(TweenerCore<float, float, FloatOptions> t, float eased, int incrementalLoops, bool callbacks)
        {
            float v = t.startValue + t.changeValue * (incrementalLoops + eased);
            if (eased == 1f && incrementalLoops == 0)
            {
                v = t.endValue;
            }
            if (t.plugOptions.snapping)
            {
                v = MathF.Round(v);
            }
            t.setter(v);
        }

        public override float Distance(TweenerCore<float, float, FloatOptions> t)
        {
            return MathF.Abs(t.changeValue);
        }
    }

    internal class Vector3Plugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.endValue = new Vector3(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y, t.startValue.z + t.endValue.z);
        }

        public override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            Vector3 s = t.startValue;
            Vector3 e = t.endValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X:
                    t.changeValue = new Vector3(e.x - s.x, 0f, 0f);
                    break;
                case AxisConstraint.Y:
                    t.changeValue = new Vector3(0f, e.y - s.y, 0f);
                    break;
                case AxisConstraint.Z:
                    t.changeValue = new Vector3(0f, 0f, e.z - s.z);
                    break;
                default:
                    t.changeValue = new Vector3(e.x - s.x, e.y - s.y, e.z - s.z);
                    break;
            }
        }

        public override void Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased, int incrementalLoops, bool callbacks)
        {
            float f = incrementalLoops + eased;
            Vector3 s = t.startValue;
            Vector3 c = t.changeValue;
            float x = s.x + c.x * f;
            float y = s.y + c.y * f;
            float z = s.z + c.z * f;
            if (f == 1f)
            {
                x = t.endValue.x;
                y = t.endValue.y;
                z = t.endValue.z;
            }
            if (t.plugOptions.snapping)
            {
                x = MathF.Round(x);
                y = MathF.Round(y);
                z = MathF.Round(z);
            }
            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis == AxisConstraint.None)
            {
                t.setter(new Vector3(x, y, z));
                return;
            }
            // A single-axis tween leaves the other axes as they are now.
            Vector3 current = t.getter();
            if (axis == AxisConstraint.X)
            {
                t.setter(new Vector3(x, current.y, current.z));
            }
            else if (axis == AxisConstraint.Y)
            {
                t.setter(new Vector3(current.x, y, current.z));
            }
            else
            {
                t.setter(new Vector3(current.x, current.y, z));
            }
        }

        public override float Distance(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            Vector3 c = t.changeValue;
            return MathF.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z);
        }
    }

    internal class Vector2Plugin : TweenPlugin<Vector2, Vector2, VectorOptions>
    {
        public override Vector2 ConvertToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            t.endValue = new Vector2(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y);
        }

        public override void SetChangeValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            Vector2 s = t.startValue;
            Vector2 e = t.endValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X:
                    t.changeValue = new Vector2(e.x - s.x, 0f);
                    break;
                case AxisConstraint.Y:
                    t.changeValue = new Vector2(0f, e.y - s.y);
                    break;
                default:
                    t.changeValue = new Vector2(e.x - s.x, e.y - s.y);
                    break;
            }
        }

        public override void Evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, float eased, int incrementalLoops, bool callbacks)
        {
            float f = incrementalLoops + eased;
            float x = t.startValue.x + t.changeValue.x * f;
            float y = t.startValue.y + t.changeValue.y * f;
            if (f == 1f)
            {
                x = t.endValue.x;
                y = t.endValue.y;
            }
            if (t.plugOptions.snapping)
            {
                x = MathF.Round(x);
                y = MathF.Round(y);
            }
            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis == AxisConstraint.None)
            {
                t.setter(new Vector2(x, y));
                return;
            }
            Vector2 current = t.getter();
            t.setter(axis == AxisConstraint.X ? new Vector2(x, current.y) : new Vector2(current.x, y));
        }

        public override float Distance(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            Vector2 c = t.changeValue;
            return MathF.Sqrt(c.x * c.x + c.y * c.y);
        }
    }

    internal class ColorPlugin : TweenPlugin<Color, Color, ColorOptions>
    {
        public override Color ConvertToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color s = t.startValue;
            Color e = t.endValue;
            t.endValue = new Color(s.r + e.r, s.g + e.g, s.b + e.b, s.a + e.a);
        }

        public override void SetChangeValue(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color s = t.startValue;
            Color e = t.endValue;
            t.changeValue = new Color(e.r - s.r, e.g - s.g, e.b - s.b, e.a - s.a);
        }

        public override void Evaluate(TweenerCore<Color, Color, ColorOptions> t, float eased, int incrementalLoops, bool callbacks)
        {
            float f = incrementalLoops + eased;
            Color s = t.startValue;
            Color c = t.changeValue;
            float a = f == 1f ? t.endValue.a : s.a + c.a * f;
            if (t.plugOptions.alphaOnly)
            {
                // A fade leaves the colour channels as they are now.
                Color current = t.getter();
                t.setter(new Color(current.r, current.g, current.b, a));
                return;
            }
            if (f == 1f)
            {
                t.setter(t.endValue);
                return;
            }
            t.setter(new Color(s.r + c.r * f, s.g + c.g * f, s.b + c.b * f, a));
        }
    }

    // Rotations tween Euler angles and set the rotation from them.
    internal class QuaternionPlugin : TweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        public override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value)
        {
            return value.eulerAngles;
        }

        public override void SetRelativeEndValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            t.endValue = new Vector3(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y, t.startValue.z + t.endValue.z);
        }

        public override void SetChangeValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            Vector3 s = t.startValue;
            Vector3 e = t.endValue;
            RotateMode mode = t.plugOptions.rotateMode;
            // Both axis-add modes here just add Euler angles and rebuild the rotation with
            // Quaternion.Euler, so world and local give the same result. DOTween instead composes
            // them as quaternion rotations about world or local axes.
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                t.changeValue = t.isRelative ? new Vector3(e.x - s.x, e.y - s.y, e.z - s.z) : e;
                t.endValue = new Vector3(s.x + t.changeValue.x, s.y + t.changeValue.y, s.z + t.changeValue.z);
                return;
            }
            Vector3 d = new Vector3(e.x - s.x, e.y - s.y, e.z - s.z);
            if (mode == RotateMode.Fast && !t.isRelative)
            {
                d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
            }
            t.changeValue = d;
        }

        static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        public override void Evaluate(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float eased, int incrementalLoops, bool callbacks)
        {
            float f = incrementalLoops + eased;
            Vector3 s = t.startValue;
            Vector3 c = t.changeValue;
            t.setter(Quaternion.Euler(new Vector3(s.x + c.x * f, s.y + c.y * f, s.z + c.z * f)));
        }

        public override float Distance(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            Vector3 c = t.changeValue;
            return MathF.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z);
        }
    }

    // A punch: the value leaves its start in the punch direction, swings back and forth with
    // decreasing strength, and ends where it started.
    internal class PunchPlugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        readonly int vibrato;
        readonly float elasticity;

        public PunchPlugin(int vibrato, float elasticity)
        {
            this.vibrato = vibrato < 1 ? 1 : vibrato;
            this.elasticity = elasticity < 0f ? 0f : (elasticity > 1f ? 1f : elasticity);
        }

        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
        }

        public override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.changeValue = t.endValue;
        }

        /// <summary>
        /// DOTween builds a punch as an array tween through precomputed offsets, each with its own
        /// duration, derived from vibrato and elasticity. This stub evaluates a damped sine
        /// instead, so the intermediate values differ from DOTween's.
        /// </summary>
        public override void Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased, int incrementalLoops, bool callbacks)
        {
            float k = 0f;
            if (eased > 0f && eased < 1f)
            {
                k = MathF.Sin(MathF.PI * vibrato * eased);
                if (k < 0f)
                {
                    k *= elasticity;
                }
                k *= 1f - eased;
            }
            Vector3 s = t.startValue;
            Vector3 p = t.changeValue;
            t.setter(new Vector3(s.x + p.x * k, s.y + p.y * k, s.z + p.z * k));
        }
    }

    internal class PathPlugin : TweenPlugin<Vector3, Path, PathOptions>
    {
        int lastWaypoint = -1;

        public override Path ConvertToStartValue(TweenerCore<Vector3, Path, PathOptions> t, Vector3 value)
        {
            t.endValue.Build(value, t.isRelative, t.plugOptions.isClosedPath);
            return t.endValue;
        }

        public override void SetRelativeEndValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
        }

        public override void SetChangeValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            t.changeValue = t.endValue;
        }

        /// <summary>
        /// plugOptions.mode and both lock axes are never read here. DOTween's PathPlugin keeps
        /// locked position axes at their current values and can orient the target along the path.
        /// </summary>
        public override void Evaluate(TweenerCore<Vector3, Path, PathOptions> t, float eased, int incrementalLoops, bool callbacks)
        {
            Path path = t.endValue;
            Vector3 p = path.GetPoint(eased);
            if (incrementalLoops != 0)
            {
                Vector3 step = path.EndToEnd();
                p = new Vector3(p.x + step.x * incrementalLoops, p.y + step.y * incrementalLoops, p.z + step.z * incrementalLoops);
            }
            t.setter(p);
            int waypoint = path.WaypointIndexAt(eased);
            if (waypoint != lastWaypoint)
            {
                lastWaypoint = waypoint;
                if (callbacks)
                {
                    t.FireWaypoint(waypoint);
                }
            }
        }

        public override float Distance(TweenerCore<Vector3, Path, PathOptions> t)
        {
            return t.endValue.Length;
        }
    }
}
