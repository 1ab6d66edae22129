/*
 * Holds references to one block's visual parts; SetCube tints its background and inner-circle
 * images with two colors.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{
    public Transform Bg;
    public Transform inerCircal;
    public GameObject glow;
    public Image frame;

    public void SetCube(Color bg, Color ic)
    {        
        Bg.GetComponent<Image>().color = bg;
        inerCircal.GetComponent<Image>().color = ic;
    }
}
