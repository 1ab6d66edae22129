/*
 * Turns its own object off in Awake when the PlayerPrefs string "chromecast" is "off", which also
 * skips Start. Otherwise Start enables MainCamera.
 */
using UnityEngine;

public class RemoteCameraManager : MonoBehaviour
{   
    public Camera RemoteDisplayCamera;
    public Camera MainCamera;

    private void Awake()
    {
        if(PlayerPrefs.GetString("chromecast")=="off")
        gameObject.SetActive(false);
    }

    void Start()
    {
        MainCamera.enabled = true;
    }

    private void OnDestroy()
    {
        
    }
}
