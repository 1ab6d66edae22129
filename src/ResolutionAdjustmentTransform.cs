/*
 * Below an aspect of 1.5, snaps this transform to unit scale and a local position of (-550, 0, 0)
 * with zero-length DOTween tweens, at Awake and on each enable.
 */
using UnityEngine;
using DG.Tweening;

public class ResolutionAdjustmentTransform : MonoBehaviour
{
    public Transform MyObject;


    private void Awake() 
    {
        MyObject = GetComponent<Transform>();

        if(Camera.main.aspect < 1.5f)
      {
         MyObject.DOScale(Vector3.one,0);

            MyObject.DOLocalMove(new Vector3(-550,0,0),0);
        } 
    }

    private void OnEnable() 
    {   
         if(Camera.main.aspect < 1.5f)
      {
         MyObject.DOScale(Vector3.one,0);

            MyObject.DOLocalMove(new Vector3(-550,0,0),0);
        } 
    }
}
