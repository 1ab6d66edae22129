/*
 * At start records device traits in PlayerPrefs. It stores a deviceUniqueId only if none is stored
 * yet, and sets "ram" to few at 512 MB or less and to much above that. On platforms other than
 * iPhone it sets "device" to sd below 1280 pixels of screen width, or to hd with a 60 fps target
 * otherwise.
 */
using DG.Tweening;
using Steamworks;
using Unity.Services.Analytics;
using UnityEngine;

public class TargetFrameRate : MonoBehaviour
{     
    void Start () 
    {
        string g = System.Guid.Empty.ToString();

        if(!PlayerPrefs.HasKey("deviceUniqueId"))
        PlayerPrefs.SetString("deviceUniqueId",g);
        
        
        Debug.Log("[TargetFrameRate] systemMemorySize: " + SystemInfo.systemMemorySize );
        if(SystemInfo.systemMemorySize <=512)
        {
            Debug.Log("[TargetFrameRate] RAM <= 512!!!");
            PlayerPrefs.SetString("ram", "few"); 
        } else
        {
            Debug.Log("[TargetFrameRate] RAM > 512");
            PlayerPrefs.SetString("ram", "much"); 
        }

        

        // On iPhone neither the device key nor the frame rate is set here.
        if(Application.platform != RuntimePlatform.IPhonePlayer)
        {
            		if(Screen.currentResolution.width < 1280)
            {
                Debug.Log("[TargetFrameRate] Target FPS: probably old device");
                PlayerPrefs.SetString("device", "sd");
            } else
            {
                Debug.Log("[TargetFrameRate] Target FPS: probably new device");
                Application.targetFrameRate = 60;
                PlayerPrefs.SetString("device", "hd");
            }
        }


    }

  
}
