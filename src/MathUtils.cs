/*
 * Geometry helpers for the drawn letters. One evaluates a cubic Bezier curve; the other turns a
 * line renderer's path into a closed ring of 2D points around a 1.5-wide strip, with both ends
 * stretched past the line.
 */
using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// t = 0 gives p0, t = 1 gives p3, and t = 0.5 weights the four points 1/8, 3/8, 3/8, 1/8.
    /// </summary>
    public static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;

        return uuu * p0 + 3 * uu * t * p1 + 3 * u * tt * p2 + ttt * p3;
    }

    public static Vector2[] GenerateCollider(LineRenderer lineRenderer)
    {//есть привязка к 0 и последнему indec
        var edges = new System.Collections.Generic.List<Vector2>();
        var points = new Vector2[lineRenderer.positionCount];

        // Each end moves outward by three of its last steps, e.g. (0,0) followed by (1,0) puts
        // points[0] at (-3,0).
        if (lineRenderer.positionCount > 2)
        {
            var pos = lineRenderer.GetPosition(0);
            var pos1 = lineRenderer.GetPosition(1);
            var dif = pos - pos1;
            points[0] = pos + dif * 3;

            pos = lineRenderer.GetPosition(lineRenderer.positionCount - 1);
            pos1 = lineRenderer.GetPosition(lineRenderer.positionCount - 2);
            dif = pos - pos1;
            points[lineRenderer.positionCount - 1] = pos + dif * 3;
        }

        for (int i = 1; i < lineRenderer.positionCount - 1; i++)
            points[i] = new Vector2(lineRenderer.GetPosition(i).x, lineRenderer.GetPosition(i).y);

        float colSize = 1.5f;

        for (int i = 1; i < points.Length; i++)
        {
            // The cross product with forward is the step's perpendicular in the XY plane; 0.75 to
            // either side of the step's start gives one point per side.
            Vector3 normal = Vector3.Cross(points[i - 1] - points[i], Vector3.forward);


            Vector2 res = colSize / 2 * new Vector2(normal.normalized.x, normal.normalized.y) + points[i - 1];
            Vector2 secondRes = -colSize / 2 * new Vector2(normal.normalized.x, normal.normalized.y) + points[i - 1];
            // Prepending one side and appending the other yields a closed loop; n path points give
            // 2n outline points, and fewer than two give none.
            edges.Insert(0, secondRes);
            edges.Add(res);

            if (i == points.Length - 1)
            {
                res = colSize / 2 * new Vector2(normal.normalized.x, normal.normalized.y) + points[i];
                secondRes = -colSize / 2 * new Vector2(normal.normalized.x, normal.normalized.y) + points[i];

                edges.Insert(0, secondRes);
                edges.Add(res);
            }
        }

        return edges.ToArray();
    }
}
