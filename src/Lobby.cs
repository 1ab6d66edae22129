/*
 * Drives the lobby menu scene. On enable it makes sure a parent zone exists and hides the menu
 * bar; Start then picks its path from UserData flags: a return from another scene slides the menu
 * in sideways to the remembered menuIndex, a first arrival after init may show the subscription
 * pop-up, and auto-login parks the menu below the screen. FirstIntro and CompleteIntro later raise
 * the menu from y -1500 to 0 and unlock scrolling. GoTo leaves for another scene with a per-scene
 * fade colour, guarded by loading, and for PathMap without a child it first waits on an internet
 * check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class Lobby : MonoBehaviour
{
    public float zoomInAnimTime = 1.5f;

    public RectTransform scroll;

    public ScrollRect scrollRect;

    public MenuScroll menuScroll;
    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy, so it is null while no lobby is alive.
    /// </summary>
    public static Lobby instance;
    public Configs.FadeColors FadeColors;

    public RectTransform content;
    /// <summary>
    /// Static, so it survives scene loads; Start indexes menuXPos with it to slide back to the last
    /// chosen menu, so it must be a valid index into menuXPos.
    /// </summary>
    public static int menuIndex;

    public float[] menuXPos;

    /// <summary>
    /// Blocks repeat GoTo calls; only WaitForStatus clears it, when it stays in the lobby instead
    /// of leaving.
    /// </summary>
    bool loading;

    public CanvasScaler mainCanvasScaler;

    /// <summary>
    /// Runs before Start. If no parent zone exists, StatsCanvas is asked to spawn one, and the
    /// second check then enables whichever instance is present; with no StatsCanvas in the scene,
    /// neither step happens.
    /// </summary>
    void OnEnable()
    {
        instance = this;
        if (ParentZone_Controller._instance == null)
        {
            StatsCanvas statsCanvas = FindObjectOfType<StatsCanvas>();
            if (statsCanvas != null)
            {
                statsCanvas.SpawnParentZone();
            }
        }
        if (ParentZone_Controller._instance)
        {
            ParentZone_Controller._instance.EnableParentZone(true);
        }

        menuScroll.ShowBar(false);

        // A fresh arrival from init without auto-login starts the menu 1500 units below its rest
        // position, ready for FirstIntro or CompleteIntro to tween it up to y 0.
        if (UserData.fromInit && !UserData.autoLogIn)
        {
            content.localPosition = new Vector3(0, -1500, 0);
        }
        GameSceneLogic.previous_game_name = string.Empty;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// A coroutine so it can wait for the subscription pop-up to exist. The first two branches
    /// exclude each other; the auto-login and stats bar blocks after them run in either case unless
    /// the init branch ends early with yield break.
    /// </summary>
    IEnumerator Start()
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.HideLoadingInTime(1f);
        }

        // Horizontal scrolling stays off until an intro tween finishes and turns it back on.
        scrollRect.horizontal = false;
        if (!UserData.fromInit)
        {
            // The switch-child tutorial step shows only at tutorial step 7 or 8, with the tutorial
            // not flagged unfinished, and with a stored child list holding two or more children.
            if (UserData.tutorialStepReady == 7 || UserData.tutorialStepReady == 8)
            {
                if (!OfflineChecker._instance.isTutorialNotFinished)
                {
                    if (!string.IsNullOrEmpty(UserData.childsArr))
                    {
                        GetAllChilds childsResponse = JsonUtility.FromJson<GetAllChilds>(UserData.childsArr);

                        if (childsResponse.childs.Length > 1)
                        {
                            Tutorial.instance.heightCanvas.gameObject.SetActive(true);
                            Tutorial.instance.widthCanvas.gameObject.SetActive(true);
                            Tutorial.instance.ShowStep_SwitchChild();
                        }
                    }
                }
            }

            // The flag is cleared after being read above, so it affects only this one return to
            // the lobby.
            if (OfflineChecker._instance.isTutorialNotFinished)
            {
                OfflineChecker._instance.isTutorialNotFinished = false;
            }

            // Starts the content 1500 units left of the remembered menu's x and tweens it there
            // over 1.5 s after a 1 s delay; with menuXPos[menuIndex] = 400 it moves from -1100 to
            // 400. Scrolling, the bar, volume and title appear only when the tween completes.
            content.localPosition = new Vector3(menuXPos[menuIndex] - 1500f, content.localPosition.y, content.localPosition.z);
            content.DOLocalMoveX(menuXPos[menuIndex], 1.5f).SetEase(Ease.OutCubic).SetDelay(1f).OnComplete(() =>
            {
                menuScroll.introAnimDone = true;
                scrollRect.horizontal = true;
                menuScroll.ShowBar(true);
                StatsBar.instance.volumeControl.ShowVolume();
                menuScroll.ShowTitle();
            });
        }
        else if (UserData.fromInit && !UserData.autoLogIn)
        {
            // Status paying-trial, paying or voucher ends Start here, so for those statuses the
            // auto-login and stats bar blocks below do not run and fromInit stays true.
            if (UserData.status == "paying-trial")
            {
                yield break;
            }
            if (UserData.status == "paying")
            {
                yield break;
            }
            if (UserData.status == "voucher")
            {
                yield break;
            }

            // Waits frame by frame until the pop-up singleton exists before showing it, then
            // clears fromInit so later lobby visits take the first branch.
            yield return new WaitUntil(() => Subscribe_PopUp.instance != null);
            Subscribe_PopUp.instance.SubscribeLernMore_PopUp_Show(true);
            UserData.fromInit = false;
        }

        // Runs after either branch above; clearing autoLogIn makes it act once, parking the menu
        // below the screen with the stats bar hidden.
        if (UserData.autoLogIn)
        {
            UserData.autoLogIn = false;
            content.localPosition = new Vector3(0, -1500, 0);
            StatsBar.instance.ShowSwitch();
            StatsBar.instance.HideStatsBar();
        }

        if (StatsBar.instance)
        {
            StatsBar.instance.FillNameAndAvatar();
            // The exp bar gets one less than the current station, so station 1 gives 0.
            StatsBar.instance.SetExpBar(ChildData.stationNo - 1, true);

            // Progress text is split into two ranges: below 180 the right label is 180, from 180
            // on it is 360, and the left value is capped at 360. Station 179 shows 179/180,
            // station 180 shows 180/360, and station 400 shows 360/360.
            int curStationNo = ChildData.stationNo;
            string stationEnd = "180";
            if (curStationNo >= 180)
            {
                stationEnd = "360";
            }
            if (curStationNo > 360)
            {
                curStationNo = 360;
            }
            StatsBar.instance.SetLeftAndRightText(curStationNo.ToString(), stationEnd);
            // The crown bar's previous and next badge thresholds and sprites all come from
            // MainConfig for the current crown count.
            StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo),
                MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo,
                MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo),
                false);

        }
    }

    /// <summary>
    /// Raises the menu to y 0 over 5 s. Content already at y 0 stays there, so the tween makes no
    /// visible move; any other y, even part way up, is reset to -1500 first. On completion, childId
    /// 0 shows the no-children pop-up, otherwise ReadyForTutorial runs; the stats bar, menu buttons
    /// and parent zone interaction are unlocked only when the tutorial is not at step 1.
    /// </summary>
    public void FirstIntro()
    {
        if (content.localPosition.y != 0f)
        {
            content.localPosition = new Vector3(0, -1500, 0);
        }

        content.DOLocalMoveY(0, 5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            menuScroll.introAnimDone = true;
            scrollRect.horizontal = true;
            menuScroll.ShowBar(true);

            StatsBar.instance.ShowStatsBar();
            StatsBar.instance.volumeControl.ShowVolume();

            if (ChildData.childId == 0)
            {
                AlertsSingleton._instance.NoChildren_PopUp_Show(true);
            }
            else
            {
                Debug.Log("Start tutorial 1");
                ReadyForTutorial();
            }

            if (UserData.tutorialStepReady != 1)
            {
                StatsBar.instance.canShow = true;

                for (int i = 0; i < menuScroll.menuElements.Length; i++)
                {
                    menuScroll.menuElements[i].GetComponent<Button>().interactable = true;
                }

                ParentZone_Controller._instance.ZoneInteraction(true);
            }

            menuScroll.ShowTitle();
        });
    }


    /// <summary>
    /// Called by FirstIntro once a child is selected; at tutorial step 1 it starts the tutorial's first step.
    /// </summary>
    public void ReadyForTutorial()
    {
        if (UserData.tutorialStepReady == 1)
        {
            Tutorial.instance.ShowStep1();
        }
    }

    /// <summary>
    /// Writes the static menuIndex, so the value carries over to the next lobby Start.
    /// </summary>
    public void SetMenuIndex(int index)
    {
        menuIndex = index;
    }

    /// <summary>
    /// Hides the lobby UI and loads sceneName, fading with a per-scene colour when GenericLoading
    /// exists. Only PathMap, VideoScene, GamesScene, SongScene, DownloadScene and CharacterZone are
    /// matched in the fade switch.
    /// </summary>
    public void GoTo(string sceneName)
    {
        if (loading)
        {
            return;
        }

        loading = true;
        scrollRect.horizontal = false;
        menuScroll.ShowBar(false);
        StatsBar.instance.HideStatsBar();
        ParentZone_Controller._instance.EnableParentZone(false);

        if (GenericLoading._instance)
        {
            switch (sceneName)
            {
                case "PathMap":
                    // With no child selected, the map is not opened yet: isDone is reset before
                    // the check starts, so WaitForStatus waits for this check rather than reading
                    // an earlier result.
                    if (ChildData.childId == 0)
                    {
                        CheckConnection.instance.isDone = false;
                        CheckConnection.instance.CheckInternet();
                        StartCoroutine(WaitForStatus(sceneName));
                        break;
                    }

                    // Leaving for the map at tutorial step 1 advances the saved step to 2 and
                    // hides the tutorial before the fade.
                    if (UserData.tutorialStepReady == 1)
                    {
                        UserData.tutorialStepReady = 2;
                        UserData.Instance.SaveTutorialData();

                        Tutorial.instance.HideTutorial_Anim();
                        Tutorial.instance.HideStep3();
                    }

                    GenericLoading._instance.FadeAndLoad(mainCanvasScaler, FadeColors.TransitionColors.mapFadeColor, sceneName);
                    break;
                case "VideoScene":
                    GenericLoading._instance.FadeAndLoad(mainCanvasScaler, FadeColors.TransitionColors.vodFadeColor, sceneName);
                    break;
                case "GamesScene":
                    GenericLoading._instance.FadeAndLoad(mainCanvasScaler, FadeColors.TransitionColors.gamesFadeColor, sceneName);
                    break;
                case "SongScene":
                    GenericLoading._instance.FadeAndLoad(mainCanvasScaler, FadeColors.TransitionColors.songsFadeColor, sceneName);
                    break;
                case "DownloadScene":
                    GenericLoading._instance.FadeAndLoad(mainCanvasScaler, FadeColors.TransitionColors.downloadsFadeColor, sceneName);
                    break;
                case "CharacterZone":
                    GenericLoading._instance.FadeAndLoad(mainCanvasScaler, FadeColors.TransitionColors.avatarFadeColor, sceneName);

                    break;
            }
        }
        else
        {
            // Without GenericLoading, the scene loads at once with no fade, whatever its name.
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// Runs the same 5 s rise as FirstIntro, but without resetting the start position and without
    /// starting the tutorial; menu buttons and parent zone interaction are always unlocked. The
    /// subscription check and the clearing of fromInit run immediately, not when the tween ends.
    /// </summary>
    public void CompleteIntro()
    {
        content.DOLocalMoveY(0, 5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            menuScroll.introAnimDone = true;
            scrollRect.horizontal = true;
            menuScroll.ShowBar(true);

            StatsBar.instance.ShowStatsBar();
            StatsBar.instance.volumeControl.ShowVolume();

            if (ChildData.childId == 0)
            {
                AlertsSingleton._instance.NoChildren_PopUp_Show(true);
            }

            for (int i = 0; i < menuScroll.menuElements.Length; i++)
            {
                menuScroll.menuElements[i].GetComponent<Button>().interactable = true;
            }

            ParentZone_Controller._instance.ZoneInteraction(true);
        });

        #region Subscribe

        Subscribe_PopUp.instance.CheckShowSubscriptionPopUp();

        #endregion

        UserData.fromInit = false;


    }

    /// <summary>
    /// Polls every 0.1 s until CheckConnection reports done. When connected, it restores the lobby,
    /// clears loading so GoTo works again, and shows the no-children pop-up instead of the map;
    /// when offline, it loads the map anyway, with the same step 1 tutorial handling as GoTo.
    /// </summary>
    IEnumerator WaitForStatus(string sceneName)
    {
        do
        {
            yield return new WaitForSeconds(0.1f);
        } while (!CheckConnection.instance.isDone);

        if (CheckConnection.instance.connected)
        {
            loading = false;
            scrollRect.horizontal = true;
            menuScroll.ShowBar(true);

            StatsBar.instance.ShowStatsBar();
            StatsBar.instance.volumeControl.ShowVolume();
            ParentZone_Controller._instance.EnableParentZone(true);
            AlertsSingleton._instance.NoChildren_PopUp_Show(true);
        }
        else
        {
            if (UserData.tutorialStepReady == 1)
            {
                UserData.tutorialStepReady = 2;
                UserData.Instance.SaveTutorialData();

                Tutorial.instance.HideTutorial_Anim();
                Tutorial.instance.HideStep3();
            }

            GenericLoading._instance.FadeAndLoad(mainCanvasScaler, FadeColors.TransitionColors.mapFadeColor, sceneName);
        }



    }
}
