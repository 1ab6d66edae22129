/*
 * Each frame, copies the main camera's x onto this object while keeping its own y and z.
 */
using UnityEngine;

public class CamMover : MonoBehaviour
{
    public Camera cam;

    private void Awake()
    {
        cam = Camera.main;
    }


    private void Update()
    {
        var pos = new Vector3(cam.transform.position.x, transform.position.y, transform.position.z);
        transform.position = pos;
    }
}
