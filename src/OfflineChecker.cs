/*
 * Persistent singleton that reacts to scene loads and to app pause and resume. On a Lobby load it
 * either completes a pending return to the lobby, showing the switch and the subscription pop-up,
 * or shows the stats bar; on every load it sets the path bar by scene. On resume it compares the
 * current time with the exit time saved at pause. Outside the intro, initialization, login and
 * lobby scenes, it sends the player back to the Lobby when on the path map, when a station task
 * exists, or after more than five minutes away.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OfflineChecker : MonoBehaviour
{
    public static OfflineChecker _instance;

    /// <summary>
    /// Set on resume just before returning to the Lobby; InAppNotifications waits for it to clear,
    /// and the next Lobby load clears it.
    /// </summary>
    public bool showChooseChar = false;
    public bool isTutorialNotFinished = false;

 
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

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// A pending return is handled once: the flag is cleared, the parent zone panel is closed if
    /// open, the switch is shown and the stats bar hidden. The path bar check runs for every scene.
    /// </summary>
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if(scene.name == "Lobby" && showChooseChar)
        {
            showChooseChar = false;
            if (ParentZone_Controller._instance.sidePanel_isOn)
            {
                ParentZone_Controller._instance.ShowHide_ParentZone();
            }

            StatsBar.instance.ShowSwitch();
            StatsBar.instance.HideStatsBar();
            Subscribe_PopUp.instance.CheckShowSubscriptionPopUp();
        }else if (scene.name == "Lobby" && !UserData.fromInit)
        {
            StatsBar.instance.ShowStatsBar();
        }
        HidePathBarIfNeed(scene.name);
    }

    void HidePathBarIfNeed(string sceneName)
    {
        if(StatsBar.instance != null)
        {
            // The path bar is shown only in these five scenes.
            if(sceneName == "Lobby" || sceneName == "VideoScene" || sceneName == "GamesScene" || sceneName == "SongScene" || sceneName == "DownloadScene")
            {
                StatsBar.instance.SetActivePathBar(true);
            }
            else
            {
                StatsBar.instance.SetActivePathBar(false);
            }
        }
    }



    /// <summary>
    /// The exit time is stored in PlayerPrefs with DateTime.Now.ToString() and read back with
    /// DateTime.Parse on resume, both using the current culture's format.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            PlayerPrefs.SetString("exitTime", DateTime.Now.ToString());
        }
        else
        {
            DateTime currentTime = DateTime.Now;
            string recievedParsedTime = PlayerPrefs.GetString("exitTime");
            DateTime recievedTime = DateTime.Parse(recievedParsedTime);

            TimeSpan difference = currentTime - recievedTime;
            // Resuming in these scenes changes nothing.
            if (SceneManager.GetActiveScene().name == "IntroScene" || SceneManager.GetActiveScene().name == "Initialization" || SceneManager.GetActiveScene().name == "LogIn" || SceneManager.GetActiveScene().name == "Lobby")
            {
            }
            else if(SceneManager.GetActiveScene().name == "PathMap" || (StationTask._instance != null || difference.TotalMinutes > 5))
            {

                VideoSceneLogic.isSavedScrollPos = false;
                if (SceneManager.GetActiveScene().name== "Lobby")
                {
                    if (UserData.tutorialStepReady != 1)
                    {
                        if (ParentZone_Controller._instance.sidePanel_isOn)
                        {
                            ParentZone_Controller._instance.ShowHide_ParentZone();
                        }
                        isTutorialNotFinished = true;
                        StatsBar.instance.ShowSwitch();
                        Subscribe_PopUp.instance.CheckShowSubscriptionPopUp();
                    }
                }
                else
                {
                    StatsBar.instance.canShow = true;

                    // Marks the return as pending so the Lobby load handler shows the switch, and
                    // closes the tutorial canvases when a tutorial step is in progress.
                    showChooseChar = true;
                    if (UserData.tutorialStepReady != 0)
                    {
                        Tutorial.instance.widthCanvas.gameObject.SetActive(false);
                        Tutorial.instance.heightCanvas.gameObject.SetActive(false);
                        isTutorialNotFinished = true;
                        Tutorial.instance.isUnlockOpend = false;
                    }


                    // Clears the stored previous game name, then loads the Lobby with
                    // GenericLoading's fade, or directly when there is no loader.
                    GameSceneLogic.previous_game_name = string.Empty;

                    if (GenericLoading._instance)
                        GenericLoading._instance.FadeAndLoad(null, new Color(System.Convert.ToInt32("00", 16) / 255f, System.Convert.ToInt32("AE", 16) / 255f, System.Convert.ToInt32("EF", 16) / 255f), "Lobby");
                    else
                        SceneManager.LoadScene("Lobby");
                }
            }
        }
    }
}
