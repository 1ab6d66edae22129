/*
 * Shifts this object along x against the camera's motion to give a parallax effect. The offset is
 * the camera's distance from where parallaxHolder sat at Start, scaled by speedCoeficient; y and z
 * are left unchanged.
 */
using UnityEngine;

public class ParallaxMap : MonoBehaviour
{
    public float speedCoeficient;
    public Transform camTrans, parallaxHolder;

    private float startPosX;
    private Vector3 orientationPoint;

    private Transform trans;

    // Use this for initialization
    void Start()
    {
        trans = GetComponent<Transform>();

        startPosX = trans.position.x;

        orientationPoint = parallaxHolder.position;

        if (camTrans == null)
        {
            camTrans = Camera.main.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Example: coefficient 0.5, holder at x = 0 and camera at x = 10 give startPosX - 5.
        trans.position = new Vector3(startPosX + (orientationPoint.x - camTrans.position.x) * speedCoeficient, trans.position.y, trans.position.z);
    }
}
