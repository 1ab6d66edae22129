/*
 * Records a pointer stroke in a line renderer and can erase it. AddPostion lets the last point
 * follow the pointer until it is more than 0.1 from the point before it. Reset starts a fresh line
 * styled like the current one, and FullReset also destroys the existing child lines.
 * DeleteAnimation removes one point per frame and then calls back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RealisticPencil : MonoBehaviour
{
    public LineRenderer realisticFinger;


    public void AddPostion(Vector2 pos)
    {
        if (realisticFinger.positionCount < 2)
        {
            realisticFinger.positionCount++;
            realisticFinger.SetPosition(realisticFinger.positionCount - 1, pos);
        }else
        {
            // Measured from the last fixed point: with it at (0,0), a new point at (0.05,0) just
            // moves the tip, while (0.2,0) adds a point and leaves the old tip where it was.
            if (Vector3.Distance(realisticFinger.GetPosition(realisticFinger.positionCount - 2), pos) > 0.1f)
            {
                realisticFinger.positionCount++;
                realisticFinger.SetPosition(realisticFinger.positionCount - 1, pos);
            }
            else
            {
                realisticFinger.SetPosition(realisticFinger.positionCount - 1, pos);
            }
        }
    }

    public bool AreAvailablePositions()
    {
        // True once the line holds at least two points.
        return realisticFinger.positionCount - 1> 0;
    }

    public Vector3 GetLastPosition()
    {
        return realisticFinger.GetPosition(realisticFinger.positionCount -1);
    }

    public void FullReset()
    {
        foreach (var item in transform.GetComponentsInChildren<LineRenderer>())
        {
            Destroy(item.gameObject);
        }
        Reset();
    }

    public void Reset()
    {
        // Earlier lines are left in place as children, so strokes drawn before a Reset remain
        // until FullReset.
        var gObj = new GameObject("new line");
        gObj.transform.parent = transform;
        var lr = gObj.AddComponent<LineRenderer>();
        lr.material = realisticFinger.material;
        lr.numCapVertices = realisticFinger.numCapVertices;
        lr.startWidth = realisticFinger.startWidth;
        lr.endWidth = realisticFinger.endWidth;
        lr.useWorldSpace = realisticFinger.useWorldSpace;
        realisticFinger = lr;
        realisticFinger.positionCount = 0;
    }

    public void DeleteAnimation(System.Action finishAnimation)
    {
        StartCoroutine(IAnimation(finishAnimation));
    }

    IEnumerator IAnimation(System.Action deleteAnimation)
    {
        // Each pass waits for the frame's end, so a 60-point line takes 60 frames to clear; the
        // inner check covers the count reaching zero in the meantime.
        while(realisticFinger.positionCount > 0)
        {
            yield return new WaitForEndOfFrame();

            if (realisticFinger.positionCount > 0)
                realisticFinger.positionCount--;
        }
        deleteAnimation();
    }
}
