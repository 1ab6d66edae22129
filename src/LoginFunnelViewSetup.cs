/*
 * Configures the login screen for the funnel path named in MainConfig once the first frame has
 * ended. It enables and disables object lists and fills placeholder names for the short variants.
 * The three path checks are independent ifs. After them, the short-screen disable list is applied
 * for every path before the loading screen is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils.Consts;

public class LoginFunnelViewSetup : MonoBehaviour
{
    public GameObject[] DisableObjects_OnShortFullScreen;
    public GameObject[] EnableObjects_OnShortFullScreen;

    public GameObject[] DisableObjects_OnLongFullScreen;
    public GameObject[] EnableObjects_OnLongFullScreen;
    
    IEnumerator Start()
    {
        // Waits until the end of the first frame before reading the config and changing objects.
        yield return new WaitForEndOfFrame();

        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoarding)
        {
            ShowFullScreenLong();
        }
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.ShortOnBoardingPopup)
        {
           ShortFullScreenVersion();
        }
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp)
        {
            StartCoroutine(ShortPopupVersion());
        }

        // Runs for every path, so these objects end inactive even when the short version is not
        // chosen.
        foreach (var item in DisableObjects_OnShortFullScreen)
        {
            item.SetActive(false);
        }
        
        GenericLoading._instance.HideLoadingInTime(4);
    }

    private void ShowFullScreenLong()
    {
        // Disables come before enables, so an object in both lists ends active.
        foreach (var item in DisableObjects_OnLongFullScreen)
        {
            item.SetActive(false);
        }
        
        foreach (var item in EnableObjects_OnLongFullScreen)
        {
            item.SetActive(true);
        }
    }
    
    IEnumerator ShortPopupVersion()
    {
        // Waits one frame, then sets the same placeholder names as the short full-screen version.
        yield return null;
        RegistrationData.instance.fakeFname.text = "First Name";
        RegistrationData.instance.fakeLname.text = "Last Name";
        RegistrationData.instance.SetFirstNameText("First Name");
        RegistrationData.instance.SetLastNameText("Last Name");
    }

    private void ShortFullScreenVersion()
    {
        RegistrationData.instance.fakeFname.text = "First Name";
        RegistrationData.instance.fakeLname.text = "Last Name";
        RegistrationData.instance.SetFirstNameText("First Name");
        RegistrationData.instance.SetLastNameText("Last Name");
        
        foreach (var item in DisableObjects_OnShortFullScreen)
        {
            item.SetActive(false);
        }
        foreach (var item in EnableObjects_OnShortFullScreen)
        {
            item.SetActive(true);
        }
    }
}
