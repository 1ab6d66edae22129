using UnityEngine;

/// <summary>
/// Keeps one reports object alive across scene loads and sends what the user opens and clicks to
/// GameAnalytics, each under a fixed event id; a video or series id is appended after a colon.
/// </summary>
public class UserReports : MonoBehaviour
{
    public static UserReports instance;

    void Awake()
    {
        // The first instance wins and survives scene changes; a later copy destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void SendReport(string eventId)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventId);
        Debug.Log(eventId);
    }

    void SendReport(string eventId, int time)
    {
        // The watched time is sent as the event value.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventId, time);
        Debug.Log(eventId + " " + time);
    }

    public void SendEntering_Path()
    {
        SendReport("entering_path");
    }

    public void SendEntering_Avatars()
    {
        SendReport("entering_avatars");
    }

    public void SendEntering_Downloads()
    {
        SendReport("entering_downloads");
    }

    public void SendEntering_Songs()
    {
        SendReport("entering_songs");
    }

    public void SendEntering_Shows()
    {
        SendReport("entering_shows");
    }

    public void SendEntering_Serie_Songs(string id)
    {
        SendReport("entering_serie_songs:" + id);
    }

    public void SendEntering_Serie_Shows(string id)
    {
        SendReport("entering_serie_shows:" + id);
    }

    public void SendClick_Open_GamePage()
    {
        SendReport("click_open_gamepage");
    }

    public void SendClick_Open_ItemPopUp()
    {
        SendReport("click_open_itempopup");
    }

    public void SendClick_Entering_ParentZone()
    {
        SendReport("click_entering_parentzone");
    }

    public void SendClick_Recommended_Songs(string id, int time)
    {
        SendReport("click_recommended_songs:" + id, time);
    }

    public void SendClick_Recommended_Shows(string id, int time)
    {
        SendReport("click_recommended_shows:" + id, time);
    }

    public void SendClick_Promoted_Songs(string id, int time)
    {
        SendReport("click_promoted_songs:" + id, time);
    }

    public void SendClick_Promoted_Shows(string id, int time)
    {
        SendReport("click_promoted_shows:" + id, time);
    }
}
