/*
 * Drives a persistent stats bar that slides on and off screen and shows the current child's name,
 * avatar, station progress and crown progress. SwitchChild slides the bar out, refills its data,
 * slides it back and then runs the progress tweens, the labels and the crown count-up. The
 * scene-load callback sets canShow, which gates the switch panel and items popup, and enables or
 * disables the switch button per scene. While the switch panel is open, the scene's side camera
 * and touch raycast are turned off. The panel opens only after a connectivity check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

public class StatsBar : MonoBehaviour
{
    public static StatsBar instance;
    public PathBarHandler pathBarHandler;
    public GameObject switchHolder;
    public RectTransform barHolder;

    //SWITCH CHILD elements
    public Button switchButton;
    //ITEM
    public Button itemsButton;

    //user data elements
    public Image avatar;
    public Image pathAvatar;

    public RectTransform nameScrollRect;
    public RectTransform nameContent;
    public Text childName;

    //expirience bar elements
    public RectTransform expBar;

    //until next level
    public RectTransform crownBar;

    public Text leftText;
    public Text rightText;

    public Text crownsLabel;
    public Image leftBadgeImage;
    public Image rightBadgeImage;
    public Text crownsAmount;
    public RectTransform crownsIconTrans;

    /// <summary>
    /// Indexed by ChildData.avatarId in FillNameAndAvatar, so each array needs an entry for every
    /// avatar id in use.
    /// </summary>
    public Vector2[] avatarsRect, avatarsPivot;

    /// <summary>
    /// A single enumerator is created in Awake. FixSizeOfNameLabel stops and restarts this same
    /// instance instead of making a new one.
    /// </summary>
    IEnumerator nameScrollIenum;
    /// <summary>
    /// Resting x of the name content, used to snap the name back before scrolling restarts.
    /// </summary>
    float nameContentStartX;

    /// <summary>
    /// False until the first sceneLoaded callback, so ShowSwitch and ShowUnlockedItems do nothing
    /// before any scene has finished loading.
    /// </summary>
    public bool canShow = false;

    //LOBBY TITLE
    public RectTransform lobbyTitle_rect;
    public Image lobbyTitle_img;
    public Text lobbyTitle_text;

    //Control Button
    public VolumeControl volumeControl;

    void Awake()
    {
        instance = this;
        nameScrollIenum = NameScrolling();
        // Must be read before any scrolling moves the content, because it is the baseline every
        // later reset returns to.
        nameContentStartX = nameContent.anchoredPosition.x;

        //SET RENDER FONT FOR TEXTS
        if (TextsHolder._instance.RTL)
        {
            //TITLE LOBBY
            SetFont(lobbyTitle_text);

            //STATS NAME
            SetFont(childName);
        }
    }

    /// <summary>
    /// Maps the current Latin font to its RTL counterpart by the font asset's name. Semibold and
    /// Bold both map to Assistant-Bold, and any unrecognised font falls back to Assistant-Regular.
    /// </summary>
    void SetFont(Text textComponent)
    {
        switch (textComponent.font.name)
        {
            case "SourceSansPro-Light":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
                break;
            case "SourceSansPro-Regular":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                break;
            case "SourceSansPro-Semibold":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                break;
            case "SourceSansPro-Bold":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                break;
            default:
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                break;
        }
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable so a disabled bar receives no scene callbacks and
        // the handler is not added twice when the object is re-enabled.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    //LOBBY TITLE
    public void ShowLobbyTitle(string title, Color32 title_color, Color32 background_color)
    {
        // Slides the title in to local x 90 over half a second; the colours and text change
        // immediately, not with the tween.
        lobbyTitle_rect.DOLocalMoveX(90, 0.5f);
        lobbyTitle_img.color = background_color;
        lobbyTitle_text.text = title;
        lobbyTitle_text.color = title_color;
    }

    public void HideLobbyTitle(string title, Color32 title_color, Color32 background_color, bool isSwitch)
    {
        // Pauses any running slide on the title so it does not fight the slide-out tween started
        // below.
        lobbyTitle_rect.DOPause();

        if (isSwitch)
        {
            // When switching titles, the new title is shown only after the old one has slid out to
            // x 900.
            lobbyTitle_rect.DOLocalMoveX(900, 0.5f).OnComplete(() =>
            {
                ShowLobbyTitle(title, title_color, background_color);
            });
        }
        else
        {
            lobbyTitle_rect.DOLocalMoveX(900, 0.5f);
        }
    }

    public void SwitchChild()
    {
        Debug.Log("switch child");
        // Slides the bar off to x 1450 first, so the name, avatar and empty exp bar are swapped in
        // while it is out of view.
        barHolder.DOLocalMoveX(1450, 0.5f).OnComplete(() =>
       {
           FillNameAndAvatar();
           // Puts the exp bar fully to the left (0%) so the refill tween starts from empty.
           expBar.localPosition = new Vector3(-expBar.rect.width, 0, 0);
           barHolder.DOLocalMoveX(800, 0.5f).OnComplete(() =>
		   {
			   // Exp bar
			   SetExpBar(ChildData.stationNo - 1, true);
			   // Left - Right labels
			   int leftText = ChildData.stationNo;
			   // The right label is the segment end: 180 for the first half and 360 from station
			   // 180 on. The left label is capped at 360. For example, station 200 gives "200" /
			   // "360", and station 400 gives "360" / "360".
			   string rightText = "180";
			   if (leftText >= 180)
			   {
				   rightText = "360";
			   }
			   if (leftText > 360)
			   {
				   leftText = 360;
			   }
			   SetLeftAndRightText(leftText.ToString(), rightText);
               // Bars with crowns
               SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo),
			   ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);
			   // Runs after the bar is already at x 800, so ShowStatsBar skips its own slide and
			   // only triggers the avatar animation.
			   ShowStatsBar();
		   });
       });
    }

    public void FillNameAndAvatar()
    {
        childName.text = ChildData.childName;
        avatar.sprite = Resources.Load<Sprite>("Avatars/Avatar" + ChildData.avatarId.ToString());
        //adjust avatar size
        avatar.rectTransform.sizeDelta = avatarsRect[ChildData.avatarId];
        // Reset after the pivot change so the avatar sits at its anchor with the new size.
        avatar.rectTransform.pivot = avatarsPivot[ChildData.avatarId];
        avatar.rectTransform.anchoredPosition = Vector3.zero;

        pathAvatar.sprite = avatar.sprite;

        // Label sizing must wait for the next layout pass, so it runs in a coroutine.
        StartCoroutine(FixSizeOfNameLabel());
    }

    public void SetDefaultAvatar(int id)
    {
        avatar.sprite = Resources.Load<Sprite>("Avatars/Avatar" + id.ToString());
        pathAvatar.sprite = avatar.sprite;
    }

    /// <summary>
    /// Waits to the end of the frame so the layout system has measured the new name text. It then
    /// fits both the label and the scroll content to that preferred width, returns the content to
    /// its start position and scrolls only if the name is wider than the visible area.
    /// </summary>
    IEnumerator FixSizeOfNameLabel()
    {
        yield return new WaitForEndOfFrame();
        RectTransform nameRect = childName.GetComponent<RectTransform>();
        float prefferedWidth = LayoutUtility.GetPreferredWidth(nameRect);
        nameRect.sizeDelta = new Vector2(prefferedWidth, nameRect.sizeDelta.y);
        nameContent.sizeDelta = nameRect.sizeDelta;
        StopCoroutine(nameScrollIenum);
        nameContent.anchoredPosition = new Vector2(nameContentStartX, nameContent.anchoredPosition.y);

        if (nameScrollRect.sizeDelta.x < nameContent.sizeDelta.x)
        {
            StartCoroutine(nameScrollIenum);
        }
    }

    /// <summary>
    /// Endless loop that only ends through StopCoroutine. It moves the content left 1 unit every
    /// 0.02 s until the overflow has been shown, moves it back the same way, then rests 5 s. For
    /// example, content 300 wide in a 200-wide viewport takes 100 steps, about 2 s, each way.
    /// </summary>
    IEnumerator NameScrolling()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            float scrollTime = 0f;
            float contentStartX = nameContent.anchoredPosition.x;

            while (scrollTime < nameContent.sizeDelta.x - nameScrollRect.sizeDelta.x)
            {
                yield return new WaitForSeconds(0.02f);
                scrollTime += 1f;
                nameContent.anchoredPosition = new Vector2(contentStartX - scrollTime, nameContent.anchoredPosition.y);
            }

            while (scrollTime > 0)
            {
                yield return new WaitForSeconds(0.02f);
                scrollTime -= 1f;
                nameContent.anchoredPosition = new Vector2(contentStartX - scrollTime, nameContent.anchoredPosition.y);
            }

            yield return new WaitForSeconds(5f);
        }


    }

    public void SetLeftAndRightText(string left, string right)
    {
        leftText.text = left;
        rightText.text = right;
        // The left label must be an integer string; int.Parse throws on anything else, and that
        // value is passed on to the path bar.
        pathBarHandler.OnChangeValueOfStation(int.Parse(left));
    }

    /// <summary>
    /// Progress is measured against 180 stations below station 180 and against 360 from there on.
    /// Percentages map to a local x of -width at 0% and 0 at 100%. For example, tillStation 90 with
    /// width 400 tweens from 89/180 ≈ 49.4% (x ≈ -202) to 50% (x = -200) over 1 s. With fromZero
    /// the start is 0% instead.
    /// </summary>
    public void SetExpBar(int tillStation, bool fromZero = false)
    {
        int fromStation = tillStation - 1;

        float AllStationAmount = 180f;

        if (tillStation >= 180)
        {
            AllStationAmount = 360f;
        }

        float startValue = (float)fromStation / AllStationAmount * 100f;

        if (fromZero)
        {
            startValue = 0;
        }
        float endValue = (float)tillStation / AllStationAmount * 100f;

        float pos = -expBar.rect.width + (expBar.rect.width * (startValue / 100f));

        expBar.localPosition = new Vector3(pos, 0, 0);

        float pos1 = -expBar.rect.width + (expBar.rect.width * (endValue / 100f));

        expBar.DOLocalMoveX(pos1, 1f);
    }

    /// <summary>
    /// The fill is the fraction of the way from fromCrowns to tillCrowns. For example, from 100,
    /// till 300 and current 200 gives 50%, so the tween ends at -width/2. At 18000 crowns or more
    /// for the previous badge, the bar is shown full (x 0).
    /// </summary>
    public void SetCrownsBar(int fromCrowns, int tillCrowns, int currentCrownsAmount, int previousCrownsAmount,
        Sprite nextBadgeSprite, Sprite curBadgeSprite, bool afterStation = false)
    {
        crownsLabel.text = currentCrownsAmount.ToString() + "/" + tillCrowns.ToString();

        float res = 0;
        float startVal = 0;

        if (fromCrowns < 18000)
        {
            float curOffset = tillCrowns - fromCrowns;
            float curPoints = (float)(currentCrownsAmount - fromCrowns);
            float startPercent = curPoints * 100f / curOffset;
            res = -crownBar.rect.width + (crownBar.rect.width * (startPercent / 100f));
        }
        else
        {
            res = 0;
        }

        // startVal stays 0, so the crown bar always restarts from empty before tweening to its
        // target.
        crownBar.localPosition = new Vector3(-crownBar.rect.width + (crownBar.rect.width * (startVal / 100f)), 0, 0);
        crownBar.DOLocalMoveX(res, 1f);

        rightBadgeImage.sprite = nextBadgeSprite;
        leftBadgeImage.sprite = curBadgeSprite;

        // The previous amount is where the count-up starts when afterStation is true; otherwise
        // the final number is shown at once.
        StartCoroutine(AnimateCrowns(currentCrownsAmount, previousCrownsAmount, afterStation));
    }

    IEnumerator AnimateCrowns(int tillCrowns, int previousCrownsAmount, bool afterStation)
    {
        if (afterStation)
        {
            yield return new WaitForSeconds(0.5f);
            var tempAmount = previousCrownsAmount;
            while (tempAmount < tillCrowns)
            {
                // Pacing by integer arithmetic. For a target of 800, 800/8*7 = 700, so 0–699 tick
                // every 0.01 s, 700–794 every 0.03 s, and the last five every 0.1 s. If the start
                // is already at or above the target, the loop does not run.
                if (tempAmount < tillCrowns / 8 * 7)
                {
                    yield return new WaitForSeconds(0.01f);
                }
                else if (tempAmount < tillCrowns - 5)
                {
                    yield return new WaitForSeconds(0.03f);
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // "N0" with the invariant culture inserts comma group separators (1234 becomes
                // "1,234"). The icon is then moved left 25 units per character, so a 5-character
                // label puts it at x -360.
                crownsAmount.text = (++tempAmount).ToString("N0", CultureInfo.InvariantCulture);
                var paddingLength = crownsAmount.text.Length * 25f;
                crownsIconTrans.anchoredPosition = new Vector2(-235 - paddingLength, crownsIconTrans.anchoredPosition.y);
            }
        }
        else
        {
            crownsAmount.text = tillCrowns.ToString("N0", CultureInfo.InvariantCulture);
            // Waits a frame before placing the icon, while the count-up branch places it
            // immediately after each text change.
            yield return new WaitForEndOfFrame();
            var paddingLength = crownsAmount.text.Length * 25f;
            crownsIconTrans.anchoredPosition = new Vector2(-235 - paddingLength, crownsIconTrans.anchoredPosition.y);
        }

        // Records the displayed amount as the new baseline, so the next count-up starts from here.
        ChildData.tempCrownsNo = ChildData.crownsNo;
    }

    public bool IsAppeared { get; private set; }

    public void ShowStatsBar()
    {
        IsAppeared = true;

        switchButton.interactable = true;
        itemsButton.interactable = true;

        // Slides in only if not already at x 800. Both the immediate call below and the slide's
        // completion call AppearAnimation; its _isAppearing guard drops the second call while the
        // first is still in its one-second run.
        if (!Mathf.Approximately(barHolder.anchoredPosition.x, 800))
        {
            barHolder.DOLocalMoveX(800, 0.5f).OnComplete(StatsPathAvatarAnimationHandler.Instance.AppearAnimation);
        }

        StatsPathAvatarAnimationHandler.Instance.AppearAnimation();
    }

    public void HideStatsBar()
    {
        IsAppeared = false;
        switchButton.interactable = false;
        itemsButton.interactable = false;
        // Killing the bar's tweens first stops a pending slide-in from completing and
        // re-triggering the avatar appear animation.
        DOTween.Kill(barHolder);

        barHolder.DOLocalMoveX(1450, 0.5f);

        StatsPathAvatarAnimationHandler.Instance.Disapear();
    }

    //Path bar handling

    public void SetActivePathBar(bool active)
    {
        pathBarHandler.gameObject.SetActive(active);
    }

    //Switch child

    public void ShowSwitchWithHideAnimation()
    {
        HideStatsBar();
        ShowSwitch();
    }

    public void ShowSwitchWithAppearAnimation()
    {
        // Skipped when UserData.fromInit is true; the switch panel is toggled in either case.
        if (UserData.fromInit == false)
        {
            ShowStatsBar();
        }
        ShowSwitch();
    }

    public void ShowSwitch()
    {
        // Tutorial steps 1–4 on the PathMap scene block the switch panel entirely.
        if (UserData.tutorialStepReady > 0 && UserData.tutorialStepReady < 5)
        {
            var scene = SceneManager.GetActiveScene();
            if (scene.name == "PathMap")
            {
                return;
            }
        }
        if (!canShow)
        {
            return;
        }

        // Cancels a pending delayed open so repeated taps do not queue several connectivity
        // checks.
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }

        // Opening goes through a 0.2 s delay and WaitForStatus, which toggles the panel only when
        // the device is online. Closing, below, happens at once.
        if (switchHolder.activeSelf == false)
        {
            _routine = StartCoroutine(WaitRoutine(0.2f, () =>
            {
                StartCoroutine(WaitForStatus());
            }));
            return;
        }

        var es2DC = Object.FindObjectOfType<LeanSideCamera2D>();
        if (es2DC)
        {
            // The camera and touch raycast are enabled to match the panel's state before it
            // toggles, so they come back on as the panel closes.
            es2DC.enabled = switchHolder.activeSelf;
        }
        var tRC = Object.FindObjectOfType<TouchRaycast>();
        if (tRC)
        {
            tRC.enabled = switchHolder.activeSelf;
        }
        switchHolder.SetActive(!switchHolder.activeSelf);

        Badge_Ctrl.FindInstanceIfNeed();
        if (Badge_Ctrl.instance && Badge_Ctrl.instance.isOpen)
            Badge_Ctrl.instance.CloseItemsPopup();

        var scene2 = SceneManager.GetActiveScene();
        if (scene2.name == "Lobby" && UserData.tutorialStepReady == 8)
        {

            Tutorial.instance.HideStep_SwitchChild();
        }

        // The items button is flipped rather than set, so it depends on being interactable when
        // the panel is closed and non-interactable while it is open.
        itemsButton.interactable = !itemsButton.interactable;
    }

    private Coroutine _routine;
    private IEnumerator WaitRoutine(float delay, Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack();
    }

    private IEnumerator WaitForStatus()
    {
        // CheckConnection may not exist yet after a scene load, so this waits for it. isDone is
        // cleared before the check so the next wait blocks until this check's own result.
        yield return new WaitUntil(() => CheckConnection.instance != null);
        CheckConnection.instance.isDone = false;
        CheckConnection.instance.CheckInternet();
        // Waits until the connection check reports that it is done.
        yield return new WaitUntil(() => CheckConnection.instance.isDone);

        if (CheckConnection.instance.connected)
        {
            var es2DC = Object.FindObjectOfType<LeanSideCamera2D>();
            if (es2DC)
            {
                // The panel is hidden at this point, so this disables the camera and raycast while
                // it opens; the check on the state is repeated because it may have changed during
                // the wait.
                es2DC.enabled = switchHolder.activeSelf;
            }
            var tRC = Object.FindObjectOfType<TouchRaycast>();
            if (tRC)
            {
                tRC.enabled = switchHolder.activeSelf;
            }
            switchHolder.SetActive(!switchHolder.activeSelf);

            if (switchHolder.activeSelf == false)
            {
                // Reached only if the panel was already visible when the toggle ran; in that case
                // it has just been closed and the bar is hidden with it.
                HideStatsBar();
            }

            Badge_Ctrl.FindInstanceIfNeed();
            if (Badge_Ctrl.instance && Badge_Ctrl.instance.isOpen)
                Badge_Ctrl.instance.CloseItemsPopup();

            if (SceneManager.GetActiveScene().name == "Lobby" && UserData.tutorialStepReady == 8)
            {
                Tutorial.instance.HideStep_SwitchChild();
            }

            itemsButton.interactable = !itemsButton.interactable;
        }
        else
        {
            AlertsSingleton._instance.NoInernet_PopUp_Show(true);
        }
    }

    public void ShowUnlockedItems()
    {
        if (!canShow)
        {
            return;
        }
        // The items popup is not opened in the Lobby scene.
        if (SceneManager.GetActiveScene().name == "Lobby") return;

        Badge_Ctrl.FindInstanceIfNeed();
        if (Badge_Ctrl.instance)
        {
            Badge_Ctrl.instance.BuildItemsPopUp();
            itemsButton.interactable = !itemsButton.interactable;
        }
    }

    //Scene loading callbacks

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != "Lobby")
        {
            // Leaving the Lobby slides the title away without showing a replacement.
            HideLobbyTitle("", Color.white, Color.white, false);
        }
        if (scene.name == "LogIn")
        {
            SetDefaultAvatar(MainConfig.Instance.defaultAvatarId);
        }
        if (scene.name == "CharacterZone")
        {
            HideStatsBar();
            // Jumps the hide tween to its end so the bar is off-screen immediately in
            // CharacterZone.
            barHolder.DOComplete();
        }

        canShow = true;

        // In these mini-game scenes the switch button component is disabled entirely, not just
        // made non-interactable.
        if (scene.name == "FallingBalls" ||
            scene.name == "MathPuzzle" ||
            scene.name == "WordsPuzzle" ||
            scene.name == "ABCTrace" ||
            scene.name == "123Trace" ||
            scene.name == "ShapeTrace")
        {
            switchButton.enabled = false;
        }
        else
        {
            switchButton.enabled = true;
        }
    }
}
