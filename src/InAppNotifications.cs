/*
 * Fetches in-app notifications from the server, merges them into a list saved as JSON in
 * persistent storage, and shows them one at a time as an animated image banner that can deep-link
 * into a scene, a video, a song, a series or the parent zone. The first Lobby load schedules a
 * fetch six seconds later. CheckForNotifications reads the saved list, then ReceiveNotifications
 * adds new server items to the front and, when the tutorial step allows, ShowNextNotification
 * takes the head of the list. Showing an item rotates it to the back and lowers its remaining show
 * count; pausing the app writes the list back to disk and resuming runs the check again. Hiding
 * the banner reports a click or skip to the server and, on click, runs the deep link half a second
 * later; video and song links are finished in the sceneLoaded handler once the target scene has
 * loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

using UnityEngine.Networking;

public class InAppNotifications : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static InAppNotifications _instance;

    public Image notificationImage;
    public Animator notifAnimator;

    /// <summary>
    /// Queue of known notifications, where index 0 is the next candidate to show.
    /// LoadNotificationsFromFile replaces it wholesale and SaveNotificationsToFile serializes it.
    /// </summary>
    public List<NotificationJSON> existingNotifications;
    /// <summary>
    /// The notification last picked by ShowNextNotification; SendStatistic reports its id when the
    /// banner is hidden.
    /// </summary>
    NotificationJSON currentNotification;

    #region deeplinkingFields
    /// <summary>
    /// Deep-link target copied from the shown notification by ShowNotification and read later by
    /// GoDeep; a zero id or an empty string means that target is not set.
    /// </summary>
    string sceneName;
    string parentsSection;
    int kidId;
    int songShowsId;
    int videoShowsId;


    /// <summary>
    /// Set when GoDeep has to load the target scene first; OnLevelFinishedLoading then opens
    /// videoId or songId and clears the flag.
    /// </summary>
    bool deepLinkToVideo;
    bool deepLinkToSong;
    int videoId;
    int songId;
    #endregion
    #region parentzone deeplink
    /// <summary>
    /// Parent zone parameters, passed with parentsSection and kidId to
    /// ParentZone_Controller.DeepLinking.
    /// </summary>
    string topicName;
    string reportInterval;
    #endregion

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys duplicates, so the persistent
    /// object is the one that goes on handling sceneLoaded and pause events.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
            Destroy(this.gameObject);
    }

    /// <summary>
    /// Subscribing here is paired with unsubscribing in OnDisable, so a destroyed duplicate stops
    /// receiving scene-load callbacks.
    /// </summary>
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Stores every deep-link field before triggering the Show animation, because GoDeep reads them
    /// only when the banner is dismissed. If the parent zone side panel is open, it is toggled
    /// closed.
    /// </summary>
    public void ShowNotification(Sprite notificationSprite, string _sceneName, int _kidId, string _topicName, string _reportInterval, string _parentsSection, int _songShowsId, int _videoShowsId, int _videoId, int _songId)
    {
        sceneName = _sceneName;
        kidId = _kidId;
        topicName = _topicName;
        reportInterval = _reportInterval;
        parentsSection = _parentsSection;
        songShowsId = _songShowsId;
        videoShowsId = _videoShowsId;

        videoId= _videoId; songId= _songId;

        notificationImage.sprite = notificationSprite;

        notifAnimator.SetTrigger("Show");
        if (ParentZone_Controller._instance.sidePanel_isOn)
        {
            ParentZone_Controller._instance.ShowHide_ParentZone();
        }
    }

    /// <summary>
    /// Called with true when the banner is tapped and with false when it is dismissed. In both
    /// cases it plays Hide and posts the statistic, and only a tap schedules GoDeep 0.5 seconds
    /// after the Hide trigger.
    /// </summary>
    public void HideNotification(bool goDeepLink)
    {
        notifAnimator.SetTrigger("Hide");
        StartCoroutine(SendStatistic(goDeepLink));

        if (goDeepLink)
        {
            Invoke(nameof(GoDeep), 0.5f);
        }
    }

    /// <summary>
    /// Targets are tried in a fixed order: parent zone section, video id, song id, video show, song
    /// show, then plain scene name, and only the first one that is set is used. For example, a link
    /// with videoId 12 and a scene name opens video 12 and ignores the scene.
    /// </summary>
    void GoDeep()
    {
        if (!string.IsNullOrEmpty(parentsSection))// deeplinking to parent zone
        {
            Debug.Log("GoDeep:parentsSection " + parentsSection + " kidId " + kidId.ToString() + " topicName " + topicName + " reportInterval " + reportInterval);
            ParentZone_Controller._instance.DeepLinking(parentsSection, kidId, topicName, reportInterval);
        }
        else if (videoId != 0)
        {
            // If VideoScene is already active the video opens at once; otherwise the flag defers
            // it until OnLevelFinishedLoading sees VideoScene load.
            if (SceneManager.GetActiveScene().name == "VideoScene")
            {
                VideoSceneLogic.instance.DeepLinkToVod(videoId);
            }
            else
            {
                Debug.Log("Deeplink to VOD id video");
                deepLinkToVideo = true;
                LoadScene("VideoScene");
            }
        }
        else if (songId != 0)
        {
            // Song links also open through VideoSceneLogic, once SongScene is active.
            if (SceneManager.GetActiveScene().name == "SongScene")
            {
                VideoSceneLogic.instance.DeepLinkToVod(songId);
            }
            else
            {
                deepLinkToSong = true;
                LoadScene("SongScene");
            }
        }
        else if(videoShowsId != 0)
        {
            // The show id is handed over through a static field on SeriesSceneLogic before the
            // scene loads; video shows open SeriesScene and song shows open AlbumScene.
            SeriesSceneLogic.idSeries = videoShowsId;
            LoadScene("SeriesScene");
        }
        else if (songShowsId != 0)
        {
            SeriesSceneLogic.idSeries = songShowsId;
            LoadScene("AlbumScene");
        }
        else if (!string.IsNullOrEmpty(sceneName))// just scene
        {
            LoadScene(sceneName);
        }
    }


    /// <summary>
    /// Posts the user id and currentNotification's id to the clicked or the skipped endpoint,
    /// chosen by notificationClicked. A 'user blocked' failure message shows the block alert; every
    /// other outcome is only logged.
    /// </summary>
    IEnumerator SendStatistic(bool notificationClicked)
    {
        WWWForm postSend = new WWWForm();
        postSend.AddField("id_user", UserData.userId);
        postSend.AddField("id_notification", currentNotification.notificationId);
           
        // Two header pairs from ServerData are added to the form's own headers before the request
        // is built.
        Dictionary<string, string> headersSend = postSend.headers;
        headersSend.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headersSend.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawDataSend = postSend.data;

        string urlPrefix = notificationClicked ? ServerData.Instance.clickedNotification : ServerData.Instance.skippedNotification;
        WWW w3 = new WWW(ServerData.Instance.serverURL + urlPrefix, rawDataSend, headersSend);
        yield return w3;
        Debug.Log("[SendStatisticNotifications] www text:" + w3.text);
        // A network error or an empty body counts as failure and is not parsed.
        if (w3.error != null || string.IsNullOrEmpty(w3.text))
        {
            Debug.Log("[SendStatisticNotifications] error");
        }
        else
        {
            VerifySuccess userSuccess = JsonUtility.FromJson<VerifySuccess>(w3.text);
            if(userSuccess.success == false)
            {
                if(userSuccess.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("[SendStatisticNotifications] not success");
            }
            else
            {
                Debug.Log("[SendStatisticNotifications] success");
            }
        }
    }

    /// <summary>
    /// Without a stored email the saved list file is deleted. Otherwise the saved list is loaded
    /// before the server fetch, so ExistInCurrentNotifications can skip items that are already
    /// known.
    /// </summary>
    void CheckForNotifications()
    {
        if (string.IsNullOrEmpty(UserData.email))
        {
            DeleteNotificationsFromFile();
        }
        else
        {
            LoadNotificationsFromFile();
            StartCoroutine(ReceiveNotifications());
        }
    }

    /// <summary>
    /// Posts the user id to the notifications endpoint and merges the reply into
    /// existingNotifications.
    /// </summary>
    IEnumerator ReceiveNotifications()
    {
        WWWForm postSend = new WWWForm();
        postSend.AddField("user_id", UserData.userId);

        Debug.Log("[ReceiveNotifications] user id:" + UserData.userId);
        Dictionary<string, string> headersSend = postSend.headers;
        headersSend.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headersSend.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawDataSend = postSend.data;
         
        WWW w3 = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getNotifications, rawDataSend, headersSend);
        yield return w3;
        Debug.Log(w3.text);
        if (w3.error != null || string.IsNullOrEmpty(w3.text))
        {
            Debug.Log("[ReceiveNotifications] error");

        }
        else
        {
            AllNotificationsJSON serverNotifs = JsonUtility.FromJson<AllNotificationsJSON>(w3.text);
            if(serverNotifs.success == false)
            {
                if (serverNotifs.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
            }
            else
            {
                // Each server item whose id is not already in the list is inserted at index 0, so
                // new items come ahead of older ones. For example, new server items A then B turn
                // the list [old] into [B, A, old].
                for (int i = 0; i < serverNotifs.notifications.Length; i++)
                {
                    if (!ExistInCurrentNotifications(serverNotifs.notifications[i].notificationId))
                    {
                        existingNotifications.Insert(0, serverNotifs.notifications[i]);
                    }
                }
            }
        }
        // Showing starts only at tutorial steps 0, 5 or 6, and for 5 and 6 the tutorial canvases
        // are hidden first. This check sits outside the success and failure branches, so a list
        // loaded from disk can still be shown when the request fails.
        if (UserData.tutorialStepReady == 0 || UserData.tutorialStepReady == 5 || UserData.tutorialStepReady == 6)
        {
            // if the tutorial at subject or character choosed, reset it
            if (UserData.tutorialStepReady != 0)
            {
                Tutorial.instance.widthCanvas.gameObject.SetActive(false);
                Tutorial.instance.heightCanvas.gameObject.SetActive(false);

            }
            if (existingNotifications.Count > 0)
            {
                StartCoroutine(ShowNextNotification());
            }
        }
    }

    /// <summary>
    /// Waits until the character chooser and the stats-bar switch are both hidden, then takes the
    /// head of the list.
    /// </summary>
    IEnumerator ShowNextNotification()
    {
        Debug.Log("[InappNotifications] checking notifications...");
        yield return new WaitUntil(() => OfflineChecker._instance.showChooseChar == false);
        // if tutorial wasn`t finished , then switch cannot be visible 
        yield return new WaitUntil(() => StatsBar.instance.switchHolder.activeSelf == false);
        NotificationJSON nextNotification = existingNotifications[0];
        // If the head is outside its date range and other items exist, it is moved to the back and
        // the new head is used. A lone out-of-range item ends the coroutine without showing
        // anything.
        if (!DateRangeCorrect(nextNotification.startDate, nextNotification.endDate))
        {
            if (existingNotifications.Count > 1)
            {
                Debug.Log("[InappNotifications] removing notification cause of incorrect date");
                existingNotifications.RemoveAt(0);
                existingNotifications.Add(nextNotification);
                nextNotification = existingNotifications[0];
            }
            else
            {
                yield break;
            }
        }
        // A head with no shows left is removed from the list entirely when other items exist. For
        // example, [A(0), B(2)] becomes [B(2)] and B is used; a lone exhausted item ends the
        // coroutine.
        if(nextNotification.maxShowNumber <= 0)// maximum quantity of notifications show exceeded
        {
            if(existingNotifications.Count > 1)
            {
                Debug.Log("[InappNotifications] removing notification cause maxShowNumber <= 0");
                existingNotifications.RemoveAt(0);
                nextNotification = existingNotifications[0];
            }
            else
            {
                yield break;
            }
        }
        string spriteUrl = nextNotification.imageURL;
        Debug.Log("[InappNotifications] loading notification...");
      
        // The image is read from the CachedImages folder by file name when that file exists;
        // otherwise it is downloaded and saved there through CachedImages. The banner is shown
        // only after the texture has loaded.
        if (spriteUrl != string.Empty)
        {
            if (File.Exists(Application.persistentDataPath + "/CachedImages/" + Path.GetFileName(spriteUrl)))
            {
                // The 4x4 texture is a placeholder that LoadImageIntoTexture resizes to the
                // image's real size.
                Texture2D texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
                WWW w2 = new WWW("file:///" + Application.persistentDataPath + "/CachedImages/" + Path.GetFileName(spriteUrl));
                yield return w2;
                w2.LoadImageIntoTexture(texture);
                Debug.Log("[InappNotifications] loading image from file...");

                // The sprite covers the whole texture, with its pivot centred and 100 pixels per
                // unit.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                ShowNotification(sprite, nextNotification.deeplink.scene, nextNotification.deeplink.kidId, nextNotification.deeplink.kidTopic, nextNotification.deeplink.reportInterval, nextNotification.deeplink.parentsSection, nextNotification.deeplink.songShowsId, nextNotification.deeplink.videoShowsId, nextNotification.deeplink.videoId, nextNotification.deeplink.songId);
                // Releases the request's own texture and the WWW object; the sprite keeps using
                // the separate texture that was filled above.
                GameObject.DestroyImmediate(w2.texture);
                w2.Dispose();
            }
            else
            {
                Debug.Log("[InappNotifications] loading image from internet...");
                Texture2D texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
                WWW w2 = new WWW(spriteUrl);
                yield return w2;
                Debug.Log(spriteUrl);
                if (w2.error == null)
                {
                    w2.LoadImageIntoTexture(texture);
                    CachedImages.Instance.SaveTextureToFile(texture, spriteUrl);

                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                    ShowNotification(sprite, nextNotification.deeplink.scene, nextNotification.deeplink.kidId,
                        nextNotification.deeplink.kidTopic, nextNotification.deeplink.reportInterval, nextNotification.deeplink.parentsSection,
                        nextNotification.deeplink.songShowsId, nextNotification.deeplink.videoShowsId, nextNotification.deeplink.videoId, nextNotification.deeplink.songId);


                    GameObject.DestroyImmediate(w2.texture);
                    w2.Dispose();

                }
                else
                {
                    // When the download fails no banner is shown, and a connection check runs
                    // instead.
                    Debug.Log("[InappNotifications] loading image error" + w2.error);
                    CheckConnection.instance.CheckInternetConnection();
                }
            }
        }

        // These bookkeeping steps run whether or not a banner was shown: the item becomes
        // currentNotification, loses one show and moves to the back. For example, [A(3), B(1)]
        // becomes [B(1), A(2)].
        currentNotification = nextNotification;

        nextNotification.maxShowNumber--;
        existingNotifications.RemoveAt(0);
        existingNotifications.Add(nextNotification);
    }

    /// <summary>
    /// Returns true when startDate is null or empty. Otherwise both dates must parse as yyyy-MM-dd
    /// and the current local time must lie between them. The end date parses to the start of its
    /// day, so any later time on that day already counts as outside the range.
    /// </summary>
    bool DateRangeCorrect(string startDate, string endDate)
    {
        if (string.IsNullOrEmpty(startDate))
            return true;

        DateTime _startDate = DateTime.ParseExact(startDate, "yyyy-MM-dd", null);
        DateTime _endDate = DateTime.ParseExact(endDate, "yyyy-MM-dd", null);
        if(DateTime.Compare(DateTime.Now, _startDate) < 0)
        {
            return false;
        }
        if (DateTime.Compare(DateTime.Now, _endDate) > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Linear scan by notificationId, used when merging server results so that ids already in the
    /// list are not added twice.
    /// </summary>
    bool ExistInCurrentNotifications(int notifId)
    {
        foreach(NotificationJSON notif in existingNotifications)
        {
            if(notif.notificationId == notifId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the GenericLoading fade with a fixed colour, built from hexadecimal channel strings
    /// divided by 255, when that loader exists; otherwise it loads the scene directly.
    /// </summary>
    static void LoadScene(string sceneName)
    {
        if (GenericLoading._instance)
            GenericLoading._instance.FadeAndLoad(null, new Color(System.Convert.ToInt32("E9", 16) / 255f, System.Convert.ToInt32("52", 16) / 255f, System.Convert.ToInt32("26", 16) / 255f), sceneName);
        else
            SceneManager.LoadScene(sceneName);
    }

    void DeleteNotificationsFromFile()
    {
        Debug.Log("deleting inapp notifications");
        string filePath = Application.persistentDataPath + "/notifications.json";
        if (File.Exists(filePath))
            File.Delete(filePath);
    }

    /// <summary>
    /// Reads only the first line of notifications.json, because SaveNotificationsToFile writes the
    /// whole list as one JSON line; the reader is closed and the loop exits after that line. With
    /// no file the list starts empty.
    /// </summary>
    void LoadNotificationsFromFile()
    {
        string filePath = Application.persistentDataPath + "/notifications.json";
        if (File.Exists(filePath))
        {
            StreamReader sr = new StreamReader(filePath);
            while (!sr.EndOfStream)
            {
                string readedJSON = sr.ReadLine();
                sr.Close();
                LocalNotificationsJson localNotifies = JsonUtility.FromJson<LocalNotificationsJson>(readedJSON);
                existingNotifications = localNotifies.existingNotifications;
                break;
            }
        }
        else
        {
            existingNotifications = new List<NotificationJSON>();
        }
    }

    /// <summary>
    /// Overwrites notifications.json with the current list, including lowered show counts. The list
    /// is wrapped in LocalNotificationsJson because JsonUtility cannot serialize a bare list.
    /// </summary>
    void SaveNotificationsToFile()
    {
        string filePath = Application.persistentDataPath + "/notifications.json";
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        LocalNotificationsJson localNotifies = new LocalNotificationsJson()
        {
            existingNotifications = this.existingNotifications
        };
        string localNotifiesJSON = JsonUtility.ToJson(localNotifies);

        StreamWriter sw = File.CreateText(filePath);
        sw.WriteLine(localNotifiesJSON);
        sw.Close();
    }

    /// <summary>
    /// On the first Lobby load of a run, this schedules the fetch for 6 seconds later;
    /// wasFirstNotification is static, so later Lobby loads skip it. It also completes a pending
    /// video or song deep link once that scene has loaded.
    /// </summary>
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if(scene.name == "Lobby" && !wasFirstNotification)
        {
            Debug.Log("Get In app notifications");
            wasFirstNotification = true;
            Invoke("I_GetNotification", 6f);
        }
        if(scene.name == "VideoScene" && deepLinkToVideo)
        {
            Debug.Log("call deeplink on VOD");
            VideoSceneLogic.instance.DeepLinkToVod(videoId);
            deepLinkToVideo = false;
        }
        else if (scene.name == "SongScene" && deepLinkToSong)
        {
            VideoSceneLogic.instance.DeepLinkToVod(songId);
            deepLinkToSong = false;
        }
    }

    /// <summary>
    /// Parameterless wrappers exist because Invoke calls methods by name without arguments.
    /// </summary>
    void I_GetNotification()
    {
        GetNotification();
    }

    /// <summary>
    /// false fetches and merges notifications; true saves the list to disk.
    /// </summary>
    void GetNotification(bool pause = false)
    {
        if (!pause)
            CheckForNotifications();
        else
            SaveNotificationsToFile();
    }

    void I_GetNotification_True()
    {
        GetNotification(true);
    }

    void I_GetNotification_False()
    {
        GetNotification(false);
    }

    public static bool wasFirstNotification = false;

    /// <summary>
    /// Pausing saves the list and resuming runs a fresh check, each 0.3 seconds later through
    /// Invoke.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Invoke("I_GetNotification_True", 0.3f);
        }
        else
        {
            Invoke("I_GetNotification_False", 0.3f);
        }
    }
}

/// <summary>
/// One notification as sent by the server and stored locally; maxShowNumber is the number of shows
/// left and drops by one each time the item is picked.
/// </summary>
[Serializable]
public class NotificationJSON
{
    public int maxShowNumber;
    public int notificationId;
    /// <summary>
    /// Dates are yyyy-MM-dd strings, and an empty startDate turns the date check off.
    /// </summary>
    public string startDate;
    public string endDate;

    public string imageURL;

    public DeepLink deeplink;
    /// <summary>
    /// Only the first target that is set is used, in the order GoDeep checks them.
    /// </summary>
    [Serializable]
    public class DeepLink
    {
        public string scene;

        public int kidId;
        public string kidTopic;
        public string parentsSection;
        public string reportInterval;

        public int songShowsId;
        public int videoShowsId;

        public int videoId;
        public int songId;
        
    }
}

/// <summary>
/// Server reply; notifications is merged only when success is true.
/// </summary>
[Serializable]
public class AllNotificationsJSON
{
    public bool success;
    public string message;
    public NotificationJSON[] notifications;
}

/// <summary>
/// Wrapper that lets the list be written and read with JsonUtility.
/// </summary>
[Serializable]
public class LocalNotificationsJson
{
    public List<NotificationJSON> existingNotifications;
}
