// Stand-in for DOTween's Path: waypoints joined by straight or Catmull-Rom segments, travelled at even speed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;
        public bool isClosedPath;

        Vector3[] points = new Vector3[0];
        readonly List<Vector3> samples = new List<Vector3>();
        readonly List<float> distances = new List<float>();
        readonly List<int> segments = new List<int>();
        float length;

        internal Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            this.subdivisionsXSegment = subdivisionsXSegment < 1 ? 1 : subdivisionsXSegment;
            wps = waypoints ?? new Vector3[0];
        }

        internal float Length
        {
            get { return length; }
        }

        // Starts the path at the tween's start position, as DOTween does.
        internal void Build(Vector3 start, bool relative, bool closed)
        {
            isClosedPath = closed;
            List<Vector3> list = new List<Vector3>();
            list.Add(start);
            foreach (Vector3 w in wps)
            {
                list.Add(relative ? new Vector3(w.x + start.x, w.y + start.y, w.z + start.z) : w);
            }
            if (closed)
            {
                list.Add(start);
            }
            points = list.ToArray();
            samples.Clear();
            distances.Clear();
            segments.Clear();
            length = 0f;
            // Only CatmullRom is curved here: CubicBezier falls through to straight segments, like
            // Linear. DOTween instead draws CubicBezier paths as curves shaped by control points
            // given among the waypoints.
            int steps = type == PathType.CatmullRom ? subdivisionsXSegment : 1;
            for (int i = 0; i < points.Length - 1; i++)
            {
                for (int j = i == 0 ? 0 : 1; j <= steps; j++)
                {
                    float u = (float)j / steps;
                    Vector3 p = type == PathType.CatmullRom ? CatmullRom(i, u) : Lerp(points[i], points[i + 1], u);
                    if (samples.Count > 0)
                    {
                        length += Distance(samples[samples.Count - 1], p);
                    }
                    samples.Add(p);
                    distances.Add(length);
                    segments.Add(i);
                }
            }
        }

        internal Vector3 GetPoint(float perc)
        {
            if (samples.Count == 0)
            {
                return points.Length > 0 ? points[0] : Vector3.zero;
            }
            if (length <= 0f || perc <= 0f)
            {
                return samples[0];
            }
            if (perc >= 1f)
            {
                return samples[samples.Count - 1];
            }
            int k = SampleAt(perc * length);
            float d0 = distances[k];
            float d1 = distances[k + 1];
            float u = d1 > d0 ? (perc * length - d0) / (d1 - d0) : 0f;
            return Lerp(samples[k], samples[k + 1], u);
        }

        internal int WaypointIndexAt(float perc)
        {
            if (samples.Count == 0 || perc <= 0f || length <= 0f)
            {
                return 0;
            }
            if (perc >= 1f)
            {
                return points.Length - 1;
            }
            return segments[SampleAt(perc * length) + 1];
        }

        // The offset from the first to the last point, added once per incremental loop.
        internal Vector3 EndToEnd()
        {
            if (points.Length == 0)
            {
                return Vector3.zero;
            }
            Vector3 a = points[0];
            Vector3 b = points[points.Length - 1];
            return new Vector3(b.x - a.x, b.y - a.y, b.z - a.z);
        }

        int SampleAt(float distance)
        {
            int lo = 0;
            int hi = distances.Count - 2;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (distances[mid] <= distance)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            return lo;
        }

        Vector3 CatmullRom(int i, float u)
        {
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            Vector3 p0 = i > 0 ? points[i - 1] : (isClosedPath && points.Length > 2 ? points[points.Length - 2] : Extrapolate(p1, p2));
            Vector3 p3 = i + 2 < points.Length ? points[i + 2] : (isClosedPath && points.Length > 2 ? points[1] : Extrapolate(p2, p1));
            float u2 = u * u;
            float u3 = u2 * u;
            return new Vector3(
                Spline(p0.x, p1.x, p2.x, p3.x, u, u2, u3),
                Spline(p0.y, p1.y, p2.y, p3.y, u, u2, u3),
                Spline(p0.z, p1.z, p2.z, p3.z, u, u2, u3));
        }

        static float Spline(float p0, float p1, float p2, float p3, float u, float u2, float u3)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        static Vector3 Extrapolate(Vector3 from, Vector3 away)
        {
            return new Vector3(2f * from.x - away.x, 2f * from.y - away.y, 2f * from.z - away.z);
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float u)
        {
            return new Vector3(a.x + (b.x - a.x) * u, a.y + (b.y - a.y) * u, a.z + (b.z - a.z) * u);
        }

        static float Distance(Vector3 a, Vector3 b)
        {
            float x = b.x - a.x;
            float y = b.y - a.y;
            float z = b.z - a.z;
            return MathF.Sqrt(x * x + y * y + z * z);
        }
    }
}
