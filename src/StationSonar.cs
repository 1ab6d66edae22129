/*
 * Keeps a handle to the newest instance and moves it onto given points, lifted by yOffset.
 */
using UnityEngine;

public class StationSonar : MonoBehaviour {

    public static StationSonar _instance;

    public float yOffset = 0.02f;
    
    Transform trans;

    public VectorScaleAnimation animScript;

	// Use this for initialization
	void Awake () {
	    _instance = this;	
        trans = GetComponent<Transform>();
	}

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void SetPosition(Vector3 pos)
    {
        // Keeps its own z, so a target y of 1.0 places it at 1.02.
        trans.position = new Vector3(pos.x, pos.y + yOffset, trans.position.z);
    }
}
