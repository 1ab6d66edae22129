/*
 * Builds evenly spaced marker children along x. GenerateRulers destroys the markers from its
 * previous run, then adds one marker per step at (x, yPos, 0), named by its x and given a green
 * label icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorRulers : MonoBehaviour
{
    public int startX;
    public int endX = 200;
    public int pointEvery = 5;
    public float yPos = -10;

    public List<Transform> rulerPoints;

    void Start()
    {

    }

    public void GenerateRulers()
    {

        if (rulerPoints is { Count: > 0 })
        {
            foreach (var rP in rulerPoints)
            {
                DestroyImmediate(rP.gameObject);
            }
        }

        rulerPoints = new List<Transform>();

        // Integer division: startX 0, endX 200 and pointEvery 5 give 40 markers at 0 through 195,
        // so endX itself gets none. pointEvery must not be zero.
        var countOfRulers = (endX - startX) / pointEvery;

        for (int i = 0; i < countOfRulers; i++)
        {
            var obj = new GameObject();
            var objTrans = obj.transform;
            objTrans.SetParent(transform);
            var posX = startX + i * pointEvery;
            obj.name = posX.ToString("F0");
            objTrans.position = new Vector3(posX, yPos, 0);
            IconManager.SetIcon(obj, IconManager.LabelIcon.Green);
            rulerPoints.Add(objTrans);
        }
    }
}
