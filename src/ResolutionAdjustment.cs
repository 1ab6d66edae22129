/*
 * Sets this RectTransform's scale from the main camera's aspect at Awake and on each enable.
 * Between 2 and 2.19 the scale resets to one at once. Above 2.19 it waits 0.1 s and then tweens
 * with DOTween over one second, with x and y going to 0.85. Below 1.5 it snaps to one. At other
 * aspects, including exactly 2 or 2.19, the scale is left alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ResolutionAdjustment : MonoBehaviour
{

    public RectTransform MyObject;

    [ContextMenu("awake")]
    private void Awake() 
    {
        MyObject = GetComponent<RectTransform>();

        if(Camera.main.aspect > 2 && Camera.main.aspect < 2.19f)
        {
            Resolution_162();
        }
        if(Camera.main.aspect > 2.19)
        {
            StartCoroutine(Resolution_2400_1080());
        }
        if(Camera.main.aspect < 1.5f)
        {
            MyObject.DOScale(1,0);
        }    
    }

      private void OnEnable() 
     {
        if(Camera.main.aspect > 2 && Camera.main.aspect < 2.19f)
        {
            Resolution_162();
        }
        if(Camera.main.aspect > 2.19)
        {
            StartCoroutine(Resolution_2400_1080());
        }
        if(Camera.main.aspect < 1.5f)
        {
            MyObject.DOScale(1,0);
        } 
     }
    
    public void Resolution_162()
    {
        MyObject.localScale = Vector3.one;
        
    }

    public IEnumerator Resolution_2400_1080()
    {
        yield return new WaitForSeconds(0.1f);
        MyObject.DOScale(new Vector3(0.85f,0.85f,85),1);
    }


}
