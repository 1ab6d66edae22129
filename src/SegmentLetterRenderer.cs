/*
 * Draws one letter stroke as a Bezier line and checks that the pointer traces it from start to
 * end. Enable positions the control points from a Segment, samples the curve and, unless isBack is
 * set, builds the collider and dots. Update redraws and, while the button is held, feeds
 * ColliderHelper hits to the pencil. Leaving the path, jumping along it or releasing early calls
 * Fail, which erases the pencil before tracing may resume; reaching the end calls the finish
 * callback.
 */
using UnityEngine;

public class SegmentLetterRenderer : MonoBehaviour
{
    public Transform[] controlPoints;
    LineRenderer lineRenderer;

    int curveCount;
    /// <summary>
    /// Samples per cubic curve, so n curves fill 50n line points.
    /// </summary>
    const int SEGMENT_COUNT = 50;

    RealisticPencil realisticFinger;
    ColliderHelper colliderHelper;
    LetterDot letterDots;

    bool isStarted, isEnd;

    System.Action<LineRenderer> finisCallback;
    /// <summary>
    /// Furthest line-point index reached while tracing; CanDrawForward judges moves against it, and
    /// a failure resets it to 0.
    /// </summary>
    int lastAvailablePosToDraw;
    /// <summary>
    /// A back stroke is drawn once in Enable and gets no collider, dots or per-frame tracing.
    /// </summary>
    bool isBack;
    /// <summary>
    /// Cleared after a failure while the pencil erases itself; the erase callback sets it back to
    /// true.
    /// </summary>
    bool canDraw = true;

    System.Action failCallback;

    public void Enable(RealisticPencil _realisticPencil, ColliderHelper _colliderHelper, LetterDot _letterDots, Segment seg, bool isBack,bool isDelevelopment)
    {
        this.isBack = isBack;
        lastAvailablePosToDraw = 0;
        Transform[] cpoints = new Transform[seg.controls.Length];
        for (int i = 0; i < seg.controls.Length; i++)
        {
            controlPoints[i].position = seg.controls[i];
            cpoints[i] = controlPoints[i];
        }

        for (int i = 0; i < seg.controls.Length; i++)
        {
            cpoints[i] = controlPoints[i];
        }

        // Only in this mode is controlPoints cut to the segment's length; otherwise the extra
        // transforms stay, but the curve reads only the first ones.
        if (isDelevelopment)
        {
            controlPoints = cpoints;
        }

        lineRenderer = GetComponent<LineRenderer>();
        colliderHelper = _colliderHelper;
        realisticFinger = _realisticPencil;
        letterDots = _letterDots;
        // A stroke needs 3n+1 points so that index j*3+3 stays in range, e.g. 7 points give 2
        // curves that end at index 6.
        curveCount = cpoints.Length / 3;
        DrawCurve();
        if (!isBack)
        {
            colliderHelper.GenerateCollider(lineRenderer);
            letterDots.InitDots();
            letterDots.DrawDots(lineRenderer);
        }
    }

    public void SubscribeAfterFinish(System.Action<LineRenderer> call)
    {
        // A later call replaces the earlier callback.
        finisCallback = call;
    }

    private void Update()
    {
        if (canDraw)
        {
            if (!isBack)
            {
                DrawCurve();
                CollitionDetection();
                UpdateLetters();
            }
        }

        // While tracing is paused for the erase, the dots still get the pencil's last point each
        // frame, with true as the second argument instead of false.
        if(!canDraw && realisticFinger.AreAvailablePositions())
        {
            letterDots.UpdatePos(realisticFinger.GetLastPosition(), true);
        }
    }

    void UpdateLetters()
    {
        if (Input.GetMouseButton(0))
        {
            if (isStarted)
            {
               var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A 2D raycast with a zero direction tests only the point under the pointer, so
                // the dots follow the pencil only while that point is over a collider.
                if (Physics2D.Raycast(pos, Vector2.zero).collider != null)
                {
                    if (realisticFinger.AreAvailablePositions())
                    {
                        letterDots.UpdatePos(realisticFinger.GetLastPosition(), false);
                    }
                }
            }
        }
    }

    private void CollitionDetection()
    {
        if (Input.GetMouseButton(0))
        {
            if (lineRenderer != null)
            {
                // GetHit gets the reached index, the line length and four callbacks. The first
                // starts tracing and ends it at once if DistanceBetweenStartAndEnd is under 0.5;
                // the others handle end, hit point and miss.
                colliderHelper.GetHit(lastAvailablePosToDraw, lineRenderer.positionCount, () => {
                    isStarted = true;
                    if (colliderHelper.DistanceBetweenStartAndEnd() < 0.5f)
                    {
                        isStarted = false;
                        isEnd = true;
                        End();

                    } }, () =>
                    {
                        isStarted = false;
                        isEnd = true;
                        End();
                    }, (point) =>
                    {//on hit on
                        if (isStarted)
                        {
                            Vector3 p = new Vector3(point.x, point.y, -2);
                            {
                                if (CanDrawForward(p))
                                {
                                    realisticFinger.AddPostion(p);
                                }
                                else
                                {
                                    // A skipped or backward point fails only once the pencil holds
                                    // more than 3 points; earlier ones are ignored.
                                    if (realisticFinger.realisticFinger.positionCount > 3)
                                    {
                                        Fail();
                                    }
                                }
                            }
                        }

                    }, () =>
                    {//on hit out
                        // A miss fails only after drawing has begun and before the end is reached.
                        if (!isEnd && realisticFinger.realisticFinger.positionCount > 1)
                        {
                            Fail();
                        }
                    });
            }
            else
            {
                if (isStarted && realisticFinger.realisticFinger.positionCount > 1)
                {
                    Fail();
                }
            }
        }
        else
        {
            // Releasing the button mid-stroke fails; releasing before starting or after the end
            // does not.
            if(isStarted && !isEnd && realisticFinger.realisticFinger.positionCount > 1)
            {
                Fail();
            }
        }  
    }

    /// <summary>
    /// Accepts the nearest sampled point if it lies from 5 behind to 8 ahead of the mark: with the
    /// mark at 20, 14 fails, 24 passes and moves the mark to 24, and 29 fails.
    /// </summary>
    bool CanDrawForward(Vector2 mousePos)
    {
        int closestId = 0;
        var distance = float.MaxValue;
        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            float tempDist = Vector2.Distance(lineRenderer.GetPosition(i), mousePos);
            if (tempDist < distance)
            {
                distance = tempDist;
                closestId = i;
            }
        }

        if(lastAvailablePosToDraw - 5 > closestId)
        {
            return false;
        }

        if(closestId - 8 > lastAvailablePosToDraw)
        {
            return false;
        }

        if(lastAvailablePosToDraw < closestId)
        {
            lastAvailablePosToDraw = closestId;
        }

        return true;
    }

    public void SebuscribeToFail(System.Action fail)
    {
        failCallback = fail;
    }

    void Fail()
    {
        ResetData();
        if (failCallback != null)
            failCallback();
        else Debug.LogError("Fail callback not set");
    }

    void End()
    {
        if(finisCallback != null)
        finisCallback(lineRenderer);
        else Debug.Log("No callback");
    }

    void ResetData()
    {
        lastAvailablePosToDraw = 0;
        colliderHelper.Reset();
        canDraw = false;
        realisticFinger.DeleteAnimation(() =>
        {
            canDraw = true;
        });
    }

    /// <summary>
    /// Samples t = 1/50 to 1 per curve and skips t = 0, since each curve starts where the last one
    /// ended, so the first control point is never a line point. Curve j fills indexes 50j to 50j +
    /// 49.
    /// </summary>
    private void DrawCurve()
    {
        for (int j = 0; j < curveCount; j++)
        {
            for (int i = 1; i <= SEGMENT_COUNT; i++)
            {
                float t = i / (float)SEGMENT_COUNT;
                int nodeIndex = j * 3;
                Vector3 pixel = MathUtils.CalculateCubicBezierPoint(t, controlPoints[nodeIndex].position, controlPoints[nodeIndex + 1].position, controlPoints[nodeIndex + 2].position, controlPoints[nodeIndex + 3].position);
                // Line points take this object's z rather than the control points' z.
                pixel.z = gameObject.transform.position.z;
                lineRenderer.positionCount = j * SEGMENT_COUNT + i;
                lineRenderer.SetPosition(j * SEGMENT_COUNT + (i - 1), pixel);
            }
        }
    }
}
