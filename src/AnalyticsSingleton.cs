/*
 * Forwards app events to the GameAnalytics SDK from one MonoBehaviour that survives scene loads
 * and is reached through the static _instance. Awake initializes the SDK and records a start
 * progression event, and after that other code calls the Send methods. The methods that have a
 * body turn their arguments into design event ids, and some also echo the id to the Unity console.
 * Session, game and download events build a colon-separated id from a fixed prefix and the given
 * name; the onboarding and subscription methods each send one fixed id.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.Purchasing;

public class AnalyticsSingleton : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake, and used by other scripts such as DownloadsSingleton
    /// after it fetches a video's details, so it stays null until a scene holding this component
    /// has loaded.
    /// </summary>
    public static AnalyticsSingleton _instance;

    // Use this for initialization
    void Awake()
    {
        // The first copy keeps itself across scenes; a copy in a later scene finds _instance taken
        // and destroys its own GameObject.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

        // These two calls sit outside the branch, so they run in every Awake, including that of a
        // copy being destroyed, because Destroy only takes effect at the end of the frame.
        GameAnalyticsSDK.GameAnalytics.Initialize();
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "init app");
    }

    public void SendPurchaseEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
    {
    }

    public void SendSession(string sessionType, float sessionTime)
    {
        // The session time becomes the event's numeric value: for sessionType "Home" and 12.5 the
        // id is "Session:Home" carrying 12.5.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Session:" + sessionType, sessionTime);
    }

    public void SendStationPass(int stationNo)
    {
    }

    public void SendVideoWatched(string videoName)
    {
        videoName = videoName.Replace("|", " ");
        videoName = videoName.Replace(",", " ");
    }

    public void SendSongWatched(string songName)
    {
        songName = songName.Replace("|", " ");
        songName = songName.Replace(",", " ");
    }

    public void SendGamePlayed(string gameName)
    {
        // GameAnalytics treats a colon in a design event id as a level separator, so
        // "GamePlayed:Puzzle" is grouped under GamePlayed.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GamePlayed:" + gameName);
        Debug.Log("GamePlayed:" + gameName);
    }

    public void SendDownload(string downloadName)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Download:" + downloadName);
        Debug.Log("Download:" + downloadName);
    }

    public void Send_Start_Onboarding()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("start_onboarding");
        Debug.Log("start_onboarding");
    }

    public void Send_Opening_Have_Account()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("opening_have_account");
        Debug.Log("opening_have_account");
    }

    public void Send_Registration()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("registration");
        Debug.Log("registration");
    }

    public void Send_Facebook_Registration()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("facebook_registration");
    }

    public void Send_Facebook_Signin()
    {
    }

    public void Send_Finish_Onboarding()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("finish_onboarding");
        Debug.Log("finish_onboarding");
    }

    public void Send_Skip_Kids_Data()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("skip_kids_data");
        Debug.Log("skip_kids_data");
    }

    public void Send_Kids_Data()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("kids_data");
        Debug.Log("kids_data");
    }

    public void Send_Add_Kid()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("add_kid");
        Debug.Log("add_kid");
    }

    public void Send_Parents_Zone_Facebook_Login()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("parents_zone_facebook_login");
    }

    public void Send_Onboarding_Subscription()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("onboarding_subscription");
    }

    public void Send_Popup_Subscription()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("popup_subscription");
    }

    public void Send_Parents_Zone_Subscription_Up()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("parents_zone_subscription_up");
    }

    public void Send_Parents_Zone_Subscription_Main()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("parents_zone_subscription_main");
    }

}
