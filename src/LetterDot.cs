/*
 * Keeps a pool of 100 dot objects marking a stroke's path. DrawDots places dots along a
 * LineRenderer at least 0.5 units apart and reveals them one by one. UpdatePos hides every dot
 * before the one nearest the cursor as tracing proceeds. InitDots must run first, because it fills
 * the pool and Reset indexes all 100 entries. lastIndex holds how many dots the current stroke
 * uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LetterDot : MonoBehaviour
{
    public GameObject exampleDots;
    private List<GameObject> listOfDots = new List<GameObject>();
    private const int MAX_DOTS = 100;
    private int lastDisable = -1;
    private int lastIndex;

    public void InitDots()
    {
        if(listOfDots.Count == 0)
        {
            for(var i = 0; i < MAX_DOTS; i++)
            {
                var g = Instantiate(exampleDots); 
                g.transform.parent = transform;
                listOfDots.Add(g);
            }
        }
        Reset();

    }

    public void UpdatePos(Vector2 pos, bool reset)
    {
        // lastDisable records the furthest dot reached and plays a sound each time the nearest
        // index passes it; a reset sets it back to 0.
        var index = GetClosiestIndex(pos);
        if (reset)
        {
            lastDisable = 0;
        }
        else if (lastDisable < index)
        {
            lastDisable = index;
            SoundSystem.instance.Play();
        }

        for (var i = 0; i < index; i++)
        {
            listOfDots[i].SetActive(false);
        }

        // Dots from the nearest one up to lastIndex are reactivated, so moving the cursor back
        // restores dots hidden earlier.
        for (var i = index; i < lastIndex; i++)
        {
            listOfDots[i].SetActive(true);
        }
    }

    private int GetClosiestIndex(Vector2 mousePos)
    {
        var indexOfClosestDot = 0;
        var distance = Single.MaxValue;
        // Only dots in use are compared; ties keep the lower index, and when lastIndex is 0 the
        // result is 0.
        for(var i = 0; i < lastIndex; i++)
        {
            float dist = Vector2.Distance(listOfDots[i].transform.position, mousePos);
            if(dist < distance)
            {
                distance = dist;
                indexOfClosestDot = i;
            }
        }

        return indexOfClosestDot;
    }

    public void DrawDots(LineRenderer lineRenderer)
    {
        lastDisable = -1;
        if(listOfDots != null && listOfDots.Count > 0)
        {
            Reset();
            
            listOfDots[0].transform.position = lineRenderer.GetPosition(0) + Vector3.back;
            listOfDots[0].SetActive(true);
            int index = 1;
            // Each point after the first, except the last, gets a dot only if it is over 0.5 from
            // the previous dot, so points spaced 0.2 apart get one about every third point.
            // Subtracting Vector3.back undoes the one-unit z offset.
            for(var i = 1; i < lineRenderer.positionCount - 1; i++)
            {
                var distance = Vector3.Distance(listOfDots[index - 1].transform.position - Vector3.back, lineRenderer.GetPosition(i));

                if(distance > 0.5f)
                {
                    listOfDots[index].transform.position = lineRenderer.GetPosition(i) + Vector3.back;
                    index++;
                }
            }
            lastIndex = index;
            // Reveals the placed dots 0.05 seconds apart, so 20 dots take about a second.
            StartCoroutine(IApperanceAnim(index));
        }
    }

    private IEnumerator IApperanceAnim(int num)
    {
        for(var i = 0; i < num; i++)
        {
            listOfDots[i].SetActive(true);
            yield return new WaitForSeconds(0.05f);
        }
    }

    public Vector3 GetPositionOfDot(int index)
    {
        return listOfDots[index].transform.position;
    }
    
    public List<Vector3> GetActivePosition()
    {
        var list = new List<Vector3>();
        for (var i = 0; i < listOfDots.Count; i++)
        {
            if(listOfDots[i].activeSelf) list.Add(listOfDots[i].transform.position);
        }

        return list;
    }
    
    public void Reset()
    {
        for(var i = 0; i < MAX_DOTS; i++)
        {
            listOfDots[i].SetActive(false);
        }
    }
}
