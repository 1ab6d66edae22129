/*
 * Builds hit targets for a traced line: two child circle colliders mark its start and end points,
 * and a polygon collider covers its body, with points computed from a LineRenderer. OnEnable
 * creates the circles, so it must run before GenerateCollider or GetHit. GetHit casts at the
 * cursor and reports through one of four callbacks; a hit circle stays disabled until Reset.
 */
using System;
using UnityEngine;

public class ColliderHelper : MonoBehaviour
{
    public CircleCollider2D start;

    public CircleCollider2D end;

    public PolygonCollider2D _collider;

    private void OnEnable()
    {
        start = new GameObject("StartCollider").AddComponent<CircleCollider2D>();
        end = new GameObject("EndCollider").AddComponent<CircleCollider2D>();
        start.transform.parent = transform;
        end.transform.parent = transform;
    }

    /// <summary>
    /// Reactivates both circles at a 0.5 radius before replacing the polygon outline; _collider
    /// must already be assigned.
    /// </summary>
    public void GenerateCollider(LineRenderer lineRenderer)
    {
        start.gameObject.SetActive(true);
        end.gameObject.SetActive(true);
        start.radius = 0.5f;
        end.radius = 0.5f;
        _collider.points = MathUtils.GenerateCollider(lineRenderer);
    }

    public float DistanceBetweenStartAndEnd()
    {
        return Vector3.Distance(start.transform.position, end.transform.position);
    }

    /// <summary>
    /// A point raycast at the cursor comes first; only if it hits nothing does a 2-unit circle cast
    /// run, and that fallback accepts only the polygon, reporting its point nearest the cursor.
    /// </summary>
    public void GetHit(int lastAvailablePosToDraw, int totalPoints, Action hitOnStart, Action hitOnEnd, Action<Vector2> hitOnCollider, Action noHit)
    {
        RaycastHit2D pointHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if(pointHit.collider != null)
        {
            if(pointHit.collider == _collider)
            {
                hitOnCollider(pointHit.point);
            }
            else if(pointHit.collider == start)
            {
                start.gameObject.SetActive(false);
                hitOnStart();
            }
            else if(pointHit.collider == end)
            {
                // The end circle counts only once more than half the points are drawn: with
                // totalPoints 40, lastAvailablePosToDraw must be 21 or more, otherwise it is
                // treated as a body hit.
                if(lastAvailablePosToDraw > totalPoints / 2)
                {
                    end.gameObject.SetActive(false);
                    hitOnEnd();
                }
                else
                {
                    hitOnCollider(pointHit.point);
                }
            }
            else
            {
                noHit();
            }
            return;
        }
        RaycastHit2D circleHit = Physics2D.CircleCast(Camera.main.ScreenToWorldPoint(Input.mousePosition), 2f, Vector2.zero);
        if(circleHit.collider == null)
        {
            noHit();
        }
        else
        {
            if(circleHit.collider == _collider)
            {
                Vector2 closestPoint = circleHit.collider.ClosestPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                hitOnCollider(closestPoint);
                return;
            }
            noHit();
        }

    }

    public void Reset()
    {
        start.gameObject.SetActive(true);
        end.gameObject.SetActive(true);
    }
}
