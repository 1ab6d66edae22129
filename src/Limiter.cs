using UnityEngine;

public class Limiter : MonoBehaviour
{
    public float left;
    public float right;

    // Update is called once per frame
    void Update()
    {
        Debug.Log(transform.localPosition.x);
        // Compares world x with right and local x with left. Deactivating stops Update, so the
        // object stays hidden until something re-enables it.
        if(transform.position.x < right || transform.localPosition.x > left) gameObject.SetActive(false);
    }
}
