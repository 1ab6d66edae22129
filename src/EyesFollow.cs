/*
 * Shifts this object's local X by the target's horizontal offset from this object's starting world
 * X, scaled and clamped.
 */
using UnityEngine;

public class EyesFollow : MonoBehaviour {

    Transform trans;
    float refX;

    public float xBorder;

    public float coeficient;

    public Transform followTrans;

    void Start () {
        trans = GetComponent<Transform> ();
        refX = trans.position.x;
    }


    void Update(){

        // Example: a target 2 units to the right with coeficient 0.1 gives 0.2, which is then
        // clamped to the range -xBorder to xBorder.
        float xPos = Mathf.Clamp((followTrans.position.x - refX)*coeficient, -xBorder, xBorder);

        trans.localPosition = new Vector3(xPos, trans.localPosition.y, trans.localPosition.z);

    }
}
