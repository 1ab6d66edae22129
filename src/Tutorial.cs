/*
 * Runs an onboarding sequence that spans scenes: Lobby swipe and tap steps, then PathMap zoom, pan
 * and tap steps, then a final Lobby step. Each ShowStep method shows a message and a hint
 * animation, then starts a coroutine. The coroutine polls the lobby scroll position, the camera's
 * orthographic size or its x position until a threshold is crossed, then calls the next step. Tap
 * steps have no polling and end when their public Hide method is called. Progress lives in
 * UserData.tutorialStepReady and is persisted through SaveTutorialData. SkipTutorial and SkipAll
 * map that value to which scene's input to restore.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Lean.Touch;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Set on every OnEnable, so it refers to the most recently enabled copy.
    /// </summary>
    public static Tutorial instance;

    public Canvas heightCanvas;
    public Canvas widthCanvas;
    public GameObject lobbyTutorial;
    public Image blockRaycast;
    public Transform professor;
    public Transform chatBox;
    public Text tutorialText;
    public Animation lobbyAnim;
    public Animation pathMapAnim;
    /// <summary>
    /// Hint objects for the Lobby steps; HideStep3, the skip methods and HideStep_SwitchChild
    /// deactivate them all.
    /// </summary>
    public GameObject[] step1Elements;
    /// <summary>
    /// Hint objects for the PathMap steps; several steps deactivate them all before showing their
    /// own hint.
    /// </summary>
    public GameObject[] step2Elements;

    /// <summary>
    /// Object tagged tutorialPoint, found in ShowStep4 or Custom_Step9. Steps 6 and 7 and Update
    /// read its x position, so it must be found before them.
    /// </summary>
    GameObject pointOnMap;
    public RectTransform tap;

    Camera cam;
    LeanSideCamera2D cameraControll;
    CameraMooving camZoom;

    Vector2 uiOffset;

    public bool isUnlockOpend;
    public Color activeColor;
    /// <summary>
    /// Progress indicator images and labels, indexed in parallel by ShowCurrentStep, so stage_txt
    /// needs at least as many entries as status_img.
    /// </summary>
    public Image[] status_img;
    public Text[] stage_txt;

    /// <summary>
    /// Seconds for the chat box slide in HideTutorial_Anim; the professor fades and SwitchMessage
    /// use half of it, 0.3 s.
    /// </summary>
    private float duration = 0.6f;
    /// <summary>
    /// Lerp rate for Update: the x follow uses speed * deltaTime and the y follow uses twice that.
    /// </summary>
    private float speed = 2f;
    public RectTransform stepHold, stepButton;
    public RectTransform[] stepElements;
    /// <summary>
    /// Candidate x positions for stepElements. It needs at least as many entries as stepElements,
    /// since each text direction indexes it from a different end.
    /// </summary>
    public float[] stepElements_xPos;
    

    #region Default

    private void OnEnable()
    {
        // Keeps this object alive across scene loads, so the running coroutines and the step
        // fields carry over from Lobby to PathMap.
        DontDestroyOnLoad(gameObject);
        instance = this;
        if (TextsHolder._instance.RTL)
        {
            SetFont(tutorialText);
            stepButton.anchoredPosition = new Vector2(-450, 0);
            stepHold.anchoredPosition = new Vector2(-160, 0);

            // For right-to-left text the order is mirrored: element i takes the position counted
            // from the end, so with four positions element 0 gets xPos[3] and element 3 gets
            // xPos[0].
            for (int i = 0; i < stepElements.Length; i++)
            {
                stepElements[i].anchoredPosition = new Vector2(stepElements_xPos[stepElements_xPos.Length - (i + 1)], 0);
            }
        }
        else
        {
            stepButton.anchoredPosition = new Vector2(-120, 0);
            stepHold.anchoredPosition = new Vector2(-405, 0);
            for (int i = 0; i < stepElements.Length; i++)
            {
                stepElements[i].anchoredPosition = new Vector2(stepElements_xPos[i], 0);
            }
        }
    }

    /// <summary>
    /// Swaps a Source Sans Pro weight for the matching Assistant font from Resources. Semibold and
    /// Bold both map to Assistant-Bold, and any unlisted font name gets Assistant-Regular.
    /// </summary>
    void SetFont(Text textComponent)
    {

        switch (textComponent.font.name)
        {
            default:
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                break;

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
        }
    }

    /// <summary>
    /// Colours the progress indicator for a 1-based step. Earlier entries get a white image with
    /// black text, the current one the active colour with white text, and later ones a transparent
    /// image with white text. With step 2 and four entries, index 0 shows as done, index 1 as
    /// active, and indexes 2 and 3 as hidden.
    /// </summary>
    void ShowCurrentStep(int step)
    {
        for (int i = 0; i < status_img.Length; i++)
        {
            if (i < (step - 1))
            {
                status_img[i].color = Color.white;
                stage_txt[i].color = Color.black;
            }
            else if (i == (step - 1))
            {
                status_img[i].color = activeColor;
                stage_txt[i].color = Color.white;
            }
            else if (i > (step - 1))
            {
                status_img[i].color = new Color(1, 1, 1, 0);
                stage_txt[i].color = Color.white;
            }
        }
    }

    #endregion

    #region Step 1

    public void ShowStep1()
    {
        ShowTutorial_Anim(TextsHolder._instance.GetTextForKey("tut_title_1"));
        Show_Lobby_SwipeLeft();
        StartCoroutine(IStep1());
    }
    /// <summary>
    /// Polls the lobby every 0.1 s while it exists, and ends once the content has been dragged past
    /// -9000 on x.
    /// </summary>
    IEnumerator IStep1()
    {
        while (Lobby.instance)
        {
            // Far enough to the left: stop the scroll's momentum, snap the menu to element 3 and
            // move on to step 2.
            if (Lobby.instance.content.anchoredPosition.x < -9000)
            {
                if (Lobby.instance)
                {
                    Lobby.instance.scrollRect.velocity = Vector2.zero;
                    Lobby.instance.menuScroll.AnimGoTo(3);
                }
                ShowStep2();
                break;
            }
            else if (Lobby.instance.content.anchoredPosition.x > 100)
            {
                Lobby.instance.scrollRect.enabled = false;
                Lobby.instance.menuScroll.AnimGoTo(0);
            }
            else
            {
                Lobby.instance.scrollRect.enabled = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    #endregion

    #region Step 2

    public void ShowStep2()
    {
        SwitchMessage(TextsHolder._instance.GetTextForKey("tut_title_2"));
        Show_Lobby_SwipeRight();
        StartCoroutine(IStep2());
    }

    /// <summary>
    /// Mirror of IStep1: ends once the content comes back to the right of -1000, snapping to
    /// element 0 before step 3. Overscroll past -10455 disables scrolling and snaps to element 3.
    /// </summary>
    IEnumerator IStep2()
    {
        while (Lobby.instance)
        {
            if (Lobby.instance.content.anchoredPosition.x > -1000)
            {
                if (Lobby.instance)
                {
                    Lobby.instance.scrollRect.velocity = Vector2.zero;
                    Lobby.instance.menuScroll.AnimGoTo(0);
                }
                ShowStep3();
                break;
            }
            else if (Lobby.instance.content.anchoredPosition.x < -10455)
            {
                Lobby.instance.scrollRect.enabled = false;
                Lobby.instance.menuScroll.AnimGoTo(3);
            }
            else
            {
                Lobby.instance.scrollRect.enabled = true;
            }
            yield return new WaitForSeconds(0.1f);
        }

    }

    #endregion

    #region Step 3 and hide of it

    public void ShowStep3()
    {
        if (Lobby.instance)
        {
            // Locks horizontal scrolling, so the remaining action is to tap the first menu
            // element, which is made interactable below.
            Lobby.instance.scrollRect.horizontal = false;
        }
        SwitchMessage(TextsHolder._instance.GetTextForKey("tut_title_3"));
        Show_Lobby_Tap();

        if (Lobby.instance)
        {
            Lobby.instance.menuScroll.menuElements[0].GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Stops the Lobby tap hint and hides the Lobby hint objects; it does not start step 4 itself.
    /// </summary>
    public void HideStep3()
    {
        lobbyAnim.Stop("Tutorial_Lobby_Tap");
        for (int i = 0; i < step1Elements.Length; i++)
        {
            step1Elements[i].SetActive(false);
        }
    }

    #endregion

    #region Step 4

    [ContextMenu("4")]
    public void ShowStep4()
    {
        // tap keeps its layout between steps, so a pivot offset left by a later tap step is undone
        // here.
        tap.pivot = new Vector2(0.5f, 0.5f);
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
        if (StatsBar.instance)
        {
            StatsBar.instance.HideStatsBar();
        }
        // Needs an object tagged tutorialPoint in the PathMap scene; steps 6 and 7 use it as the
        // pan target.
        GameObject getPointOnMap = GameObject.FindGameObjectWithTag("tutorialPoint");
        pointOnMap = getPointOnMap;
        // Requires an object named LobbyButton with a Button. It stays disabled until HideStep9,
        // HideStep10 or SkipPathMap re-enables it.
        GameObject.Find("LobbyButton").GetComponent<Button>().interactable = false;
        ShowTutorial_Anim(TextsHolder._instance.GetTextForKey("tut_title_4"));
        Show_PathMap_ZoomOut();
        // Falls back to any camera when none is tagged MainCamera; the polling loops below stop
        // once cam is null.
        if (Camera.main != null)
        {
            cam = Camera.main;
        }
        else
        {
            cam = FindObjectOfType<Camera>();
        }
        cameraControll = FindObjectOfType<LeanSideCamera2D>();
        // Panning stays off for the zoom steps and is turned back on in step 6.
        cameraControll.getPan = false;
        StartCoroutine(IStep4());
    }

    /// <summary>
    /// Ends when the orthographic size falls below 3.5, then starts step 5.
    /// </summary>
    IEnumerator IStep4()
    {
        while (cam != null)
        {
            if (cam.orthographicSize < 3.5f)
            {
                ShowStep5();
                break;
            }
            yield return new WaitForSeconds(.1f);
        }
    }

    #endregion

    #region Step 5

    [ContextMenu("5")]
    public void ShowStep5()
    {
        SwitchMessage(TextsHolder._instance.GetTextForKey("tut_title_5"));
        Show_PathMap_ZoomIn();
        StartCoroutine(IStep5());
    }

    /// <summary>
    /// Ends when the orthographic size rises above 6.5, then starts step 6.
    /// </summary>
    IEnumerator IStep5()
    {
        while (cam != null)
        {
            if (cam.orthographicSize > 6.5f)
            {
                ShowStep6();
                break;
            }
            yield return new WaitForSeconds(.1f);
        }
    }

    #endregion

    #region Step 6

    [ContextMenu("6")]
    public void ShowStep6()
    {
        // Re-enables panning so the player can drag toward the tutorial point.
        if (cameraControll != null)
        {
            cameraControll.getPan = true;
        }
        SwitchMessage(TextsHolder._instance.GetTextForKey("tut_title_6"));
        Show_PathMap_SwipeLeft();
        StartCoroutine(IStep6());
    }

    /// <summary>
    /// Ends when the camera's x reaches or passes the tutorial point. It polls every 0.01 s, ten
    /// times as often as the zoom steps.
    /// </summary>
    IEnumerator IStep6()
    {
        while (cam != null)
        {
            if (cam.transform.position.x >= pointOnMap.transform.position.x)
            {
                ShowStep7();
                break;
            }
            yield return new WaitForSeconds(.01f);
        }
    }

    #endregion

    #region Step 7

    /// <summary>
    /// While true, Update pulls the camera toward the tutorial point. IStep7 sets it on each poll
    /// and clears it on exit, and SkipTutorial also clears it.
    /// </summary>
    bool startLerpCamera;

    public void ShowStep7()
    {
        // Tweens the camera onto the point's x at y 0 over 0.5 s, keeping z; Update's lerps move
        // the camera at the same time.
        cam.transform.DOMove(new Vector3(pointOnMap.transform.position.x, 0, cam.transform.position.z), 0.5f);
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
        if (cameraControll != null)
        {
            cameraControll.getPan = false;
        }
        else
        {
            cameraControll = FindObjectOfType<LeanSideCamera2D>();
            if (cameraControll != null)
            {
                cameraControll.getPan = false;
            }
        }
        SwitchMessage(TextsHolder._instance.GetTextForKey("tut_title_7"));
        Show_PathMap_ZoomOut();
        StartCoroutine(IStep7());
    }

    /// <summary>
    /// Keeps the camera following the point until the orthographic size falls below 4, then starts
    /// step 8.
    /// </summary>
    IEnumerator IStep7()
    {
        while (cam != null)
        {
            startLerpCamera = true;
            if (cam.orthographicSize < 4f)
            {
                startLerpCamera = false;
                ShowStep8();
                break;
            }
            yield return new WaitForSeconds(.1f);
        }
    }

    #endregion

    #region Step 8

    [ContextMenu("8")]
    public void ShowStep8()
    {
        if (cameraControll != null)
        {
            cameraControll.getPan = false;
        }
        else
        {
            cameraControll = FindObjectOfType<LeanSideCamera2D>();
            if (cameraControll != null)
            {
                cameraControll.getPan = false;
            }
        }
        // Saves progress value 3, which SkipTutorial treats as part of the PathMap range and
        // ShowTutorial_Anim as progress step 2.
        UserData.tutorialStepReady = 3;
        UserData.Instance.SaveTutorialData();

        // Anchors the tap hint to the bottom-left corner, 260 by 85 units in, tilted 40.5 degrees.
        tap.anchorMin = Vector2.zero;
        tap.anchorMax = Vector2.zero;
        tap.anchoredPosition = new Vector2(260, 85);
        tap.localRotation = Quaternion.Euler(new Vector3(0, 0, 40.5f));

        SwitchMessage(TextsHolder._instance.GetTextForKey("tut_title_8"));
        Show_PathMap_Tap();
    }

    /// <summary>
    /// Also used by HideStep9 to clear the PathMap tap hint.
    /// </summary>
    public void HideStep8()
    {
        pathMapAnim.Stop("Tutorial_PathMap_Tap");
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
    }

    #endregion

    #region Step 9

    /// <summary>
    /// Does the same scene lookups as step 4, then waits for the player to zoom before showing the
    /// tap hint on the avatar. ShowStep9, by contrast, shows the hint at once.
    /// </summary>
    [ContextMenu("9")]
    public void Custom_Step9()
    {
        tap.pivot = new Vector2(0.5f, 0.5f);
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
        if (StatsBar.instance)
        {
            StatsBar.instance.HideStatsBar();
        }
        GameObject getPointOnMap = GameObject.FindGameObjectWithTag("tutorialPoint");
        pointOnMap = getPointOnMap;
        GameObject.Find("LobbyButton").GetComponent<Button>().interactable = false;

        if (cameraControll != null)
        {
            cameraControll.getPan = false;
        }
        else
        {
            cameraControll = FindObjectOfType<LeanSideCamera2D>();
            if (cameraControll != null)
            {
                cameraControll.getPan = false;
            }
        }

        if (Camera.main != null)
        {
            cam = Camera.main;
        }
        else
        {
            cam = FindObjectOfType<Camera>();
        }
        cameraControll = FindObjectOfType<LeanSideCamera2D>();
        cameraControll.getPan = false;
        // CameraMooving's zooming and stopZoom flags gate the end of this step. stopZoom stays set
        // until HideStep9 or SkipPathMap clears it.
        camZoom = FindObjectOfType<CameraMooving>();
        StartCoroutine(ICustom_Step9());
    }

    /// <summary>
    /// The zoom threshold depends on the screen. An aspect of 1.5 or wider with a diagonal of 7
    /// inches or more needs a size below 5.05, as does any narrower aspect; a wide screen under 7
    /// inches needs a size below 4.05. For example, 1920x1080 at 400 dpi gives 4.8 by 2.7 inches,
    /// about 5.5 inches diagonal, so 4.05 applies. If Screen.dpi is 0 the divisions give infinity
    /// and the 7-inch branch is taken.
    /// </summary>
    IEnumerator ICustom_Step9()
    {
        while (cam != null)
        {
            if (Camera.main.aspect >= 1.5)
            {
                float width = Screen.width / Screen.dpi;
                float height = Screen.height / Screen.dpi;

                if (Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2)) >= 7f)
                {
                    if (cam.orthographicSize < 5.05f)
                    {
                        break;
                    }
                }
                else
                {
                    if (cam.orthographicSize < 4.05f)
                    {
                        break;
                    }
                }
            }
            else if (cam.orthographicSize < 5.05f)
            {
                break;
            }

            yield return new WaitForSeconds(.1f);
        }
        // Waits for any zoom in progress to finish before freezing zoom, so the camera is still
        // when the hint is placed over the avatar.
        yield return new WaitUntil(() => camZoom.zooming == false);

        camZoom.stopZoom = true;

        UserData.tutorialStepReady = 4;
        UserData.Instance.SaveTutorialData();

        tap.anchorMin = new Vector2(0.5f, 0.5f);
        tap.anchorMax = new Vector2(0.5f, 0.5f);
        // Centre anchors with a pivot outside the rect offset the hint from the point it is moved
        // to.
        tap.pivot = new Vector2(-0.15f, 1.6f);
        tap.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));


        // Places the tap hint over the avatar on screen; with no AvatarMarker the hint keeps its
        // previous position.
        if (FindObjectOfType<AvatarMarker>() != null)
        {
            MoveToClickPoint(FindObjectOfType<AvatarMarker>().transform.position);
        }
        ShowTutorial_Anim(TextsHolder._instance.GetTextForKey("tut_title_9"));
        Show_PathMap_Tap();
    }

    /// <summary>
    /// Shows step 9 at once, without the zoom wait or the scene lookups of Custom_Step9. It relies
    /// on those fields being set already and on an AvatarMarker existing.
    /// </summary>
    [ContextMenu("9")]
    public void ShowStep9()
    {
        UserData.tutorialStepReady = 4;
        UserData.Instance.SaveTutorialData();

        tap.anchorMin = new Vector2(0.5f, 0.5f);
        tap.anchorMax = new Vector2(0.5f, 0.5f);
        tap.pivot = new Vector2(-0.15f, 1.6f);
        tap.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        MoveToClickPoint(FindObjectOfType<AvatarMarker>().transform.position);
        SwitchMessage(TextsHolder._instance.GetTextForKey("tut_title_9"));
        Show_PathMap_Tap();
    }

    /// <summary>
    /// Ends the PathMap tap part: re-enables the lobby button and zooming, saves progress 5 and
    /// hides the professor. It reads camZoom, so Custom_Step9 or SkipPathMap must have set it
    /// first.
    /// </summary>
    public void HideStep9()
    {
        GameObject.Find("LobbyButton").GetComponent<Button>().interactable = true;
        camZoom.stopZoom = false;
        UserData.tutorialStepReady = 5;
        UserData.Instance.SaveTutorialData();
        HideStep8();
        widthCanvas.gameObject.SetActive(false);
        HideTutorial_Anim();
    }

    /// <summary>
    /// Converts a world position to a position on widthCanvas measured from its centre: viewport
    /// coordinates (0 to 1) are scaled by the canvas size, then half the size is subtracted. With a
    /// 1920x1080 canvas and viewport point (0.75, 0.5), the result is (1440, 540) minus (960, 540),
    /// that is (480, 0). It is assigned to tap.localPosition, so it lines up only when tap's parent
    /// shares the canvas centre.
    /// </summary>
    public void MoveToClickPoint(Vector3 objectTransformPosition)
    {
        uiOffset = new Vector2((float)widthCanvas.GetComponent<RectTransform>().sizeDelta.x / 2f, (float)widthCanvas.GetComponent<RectTransform>().sizeDelta.y / 2f);

        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(objectTransformPosition);

        Vector2 proportionalPosition = new Vector2(ViewportPosition.x * widthCanvas.GetComponent<RectTransform>().sizeDelta.x, ViewportPosition.y * widthCanvas.GetComponent<RectTransform>().sizeDelta.y);

        tap.localPosition = proportionalPosition - uiOffset;
    }

    #endregion

    #region Step 10

    /// <summary>
    /// Sets progress 6 without saving; only a later SaveTutorialData call persists it, such as the
    /// one in HideStep10, which stores 7.
    /// </summary>
    [ContextMenu("10")]
    public void ShowStep10()
    {
        isUnlockOpend = true;
        StatsBar.instance.canShow = false;
        UserData.tutorialStepReady = 6;

        GameObject.Find("LobbyButton").GetComponent<Button>().interactable = false;
        StartCoroutine(DelayShowStep10());
    }

    /// <summary>
    /// Half-second delay before showing the hint; StopAllCoroutines in the skip methods cancels it.
    /// </summary>
    IEnumerator DelayShowStep10()
    {
        yield return new WaitForSeconds(.5f);
        widthCanvas.gameObject.SetActive(true);
        tap.anchorMin = new Vector2(1, 1);
        tap.anchorMax = new Vector2(1, 1);
        tap.pivot = new Vector2(-0.15f, 1.6f);
        tap.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        // Top-right anchor, 185 units left and 130 units down.
        tap.anchoredPosition = new Vector2(-185, -130);

        ShowTutorial_Anim(TextsHolder._instance.GetTextForKey("tut_title_10"));
        Show_PathMap_Tap();
    }

    /// <summary>
    /// Ends step 10: restores the stats bar and the lobby button, saves progress 7 and hides the
    /// hint and professor.
    /// </summary>
    public void HideStep10()
    {
        isUnlockOpend = false;
        StatsBar.instance.canShow = true;
        GameObject.Find("LobbyButton").GetComponent<Button>().interactable = true;
        Debug.Log("Hide Step 10");
        Debug.Log(UserData.tutorialStepReady);
        UserData.tutorialStepReady = 7;
        UserData.Instance.SaveTutorialData();
        widthCanvas.gameObject.SetActive(false);
        HideTutorial_Anim();
        pathMapAnim.Stop("Tutorial_PathMap_Tap");
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
    }

    #endregion

    #region Step 11

    /// <summary>
    /// Final Lobby step: locks every menu element and the parent zone, then sets progress 8 without
    /// saving.
    /// </summary>
    public void ShowStep_SwitchChild()
    {

        for (int i = 0; i < Lobby.instance.menuScroll.menuElements.Length; i++)
        {
            Lobby.instance.menuScroll.menuElements[i].GetComponent<Button>().interactable = false;
        }

        ParentZone_Controller._instance.ZoneInteraction(false);

        UserData.tutorialStepReady = 8;

        tap.anchorMin = new Vector2(1, 1);
        tap.anchorMax = new Vector2(1, 1);
        tap.pivot = new Vector2(0.5f, 0.5f);
        tap.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        tap.anchoredPosition = new Vector2(-400, -250);

        ShowTutorial_Anim(TextsHolder._instance.GetTextForKey("tut_title_11"));
        Show_PathMap_Tap();
    }

    /// <summary>
    /// Undoes ShowStep_SwitchChild's locks and saves progress 0, the same value SkipAll writes,
    /// then hides every hint.
    /// </summary>
    public void HideStep_SwitchChild()
    {
        for (int i = 0; i < Lobby.instance.menuScroll.menuElements.Length; i++)
        {
            Lobby.instance.menuScroll.menuElements[i].GetComponent<Button>().interactable = true;
        }

        ParentZone_Controller._instance.ZoneInteraction(true);

        UserData.tutorialStepReady = 0;
        UserData.Instance.SaveTutorialData();
        for (int i = 0; i < step1Elements.Length; i++)
        {
            step1Elements[i].SetActive(false);
        }
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
        instance.widthCanvas.gameObject.SetActive(false);
        HideTutorial_Anim();
    }

    #endregion

    #region Skip

    /// <summary>
    /// Skips to the end of the current part based on progress. A value of 1 becomes 3 and restores
    /// the Lobby; 2 to 6 become 7 and restore the PathMap; 7 and 8 become 0 and restore the Lobby.
    /// Any other value is left unchanged, but the hints are still hidden, the value is saved and
    /// the professor is hidden.
    /// </summary>
    [ContextMenu("skip")]
    public void SkipTutorial()
    {
        // Stops whichever polling coroutine or delayed step is running, so no later step starts
        // after the skip.
        StopAllCoroutines();
        startLerpCamera = false;
        if (UserData.tutorialStepReady == 1)
        {
            UserData.tutorialStepReady = 3;
            StopAllAnims();
            SkipLobby();
        }
        else if (UserData.tutorialStepReady >= 2 && UserData.tutorialStepReady <= 6)
        {
            UserData.tutorialStepReady = 7;
            StopAllAnims();
            SkipPathMap();
        }
        else if (UserData.tutorialStepReady >= 7 && UserData.tutorialStepReady <= 8)
        {
            UserData.tutorialStepReady = 0;
            StopAllAnims();
            SkipLobby();
        }
        for (int i = 0; i < step1Elements.Length; i++)
        {
            step1Elements[i].SetActive(false);
        }
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
        UserData.Instance.SaveTutorialData();
        HideTutorial_Anim();
    }

    /// <summary>
    /// Ends the whole tutorial: progress 0 is saved and only the active scene's input is restored.
    /// </summary>
    public void SkipAll()
    {
        StopAllCoroutines();
        UserData.tutorialStepReady = 0;
        UserData.Instance.SaveTutorialData();
        StopAllAnims();
        for (int i = 0; i < step1Elements.Length; i++)
        {
            step1Elements[i].SetActive(false);
        }
        for (int i = 0; i < step2Elements.Length; i++)
        {
            step2Elements[i].SetActive(false);
        }
        // Only scenes named Lobby and PathMap are restored; in any other scene the hints and
        // professor are just hidden.
        if (SceneManager.GetActiveScene().name == "Lobby")
        {
            SkipLobby();
        }
        else if (SceneManager.GetActiveScene().name == "PathMap")
        {
            SkipPathMap();
        }
        HideTutorial_Anim();
    }

    /// <summary>
    /// Stops every tutorial hint clip by name on lobbyAnim only; pathMapAnim clips are stopped by
    /// HideStep8 and HideStep10.
    /// </summary>
    public void StopAllAnims()
    {
        lobbyAnim.Stop("Tutorial_Lobby_Tap");
        lobbyAnim.Stop("Tutorial_Lobby_SwipeLeft");
        lobbyAnim.Stop("Tutorial_Lobby_SwipeRight");
        lobbyAnim.Stop("Tutorial_PathMap_SwipeLeft");
        lobbyAnim.Stop("Tutorial_PathMap_SwipeRight");
        lobbyAnim.Stop("Tutorial_PathMap_ZoomIn");
        lobbyAnim.Stop("Tutorial_PathMap_ZoomOut");
        lobbyAnim.Stop("Tutorial_PathMap_ZoomOut");
        lobbyAnim.Stop("Tutorial_PathMap_Tap");
    }

    /// <summary>
    /// Re-enables all lobby menu buttons, the parent zone, scrolling and the stats bar;
    /// Lobby.instance must exist.
    /// </summary>
    void SkipLobby()
    {
        for (int i = 0; i < Lobby.instance.menuScroll.menuElements.Length; i++)
        {
            Lobby.instance.menuScroll.menuElements[i].GetComponent<Button>().interactable = true;
        }
        ParentZone_Controller._instance.ZoneInteraction(true);
        Lobby.instance.scrollRect.horizontal = true;
        Lobby.instance.scrollRect.enabled = true;
        StatsBar.instance.canShow = true;
    }

    /// <summary>
    /// Restores the stats bar, the lobby button, panning and zooming; it needs a LeanSideCamera2D
    /// and a CameraMooving in the scene.
    /// </summary>
    void SkipPathMap()
    {
        StatsBar.instance.canShow = true;
        StatsBar.instance.ShowStatsBar();
        GameObject.Find("LobbyButton").GetComponent<Button>().interactable = true;
        cameraControll = FindObjectOfType<LeanSideCamera2D>();
        cameraControll.getPan = true;
        camZoom = FindObjectOfType<CameraMooving>();
        camZoom.stopZoom = false;
    }
    #endregion


    #region Animation

    #region Professor

    /// <summary>
    /// Shows the professor with a message and updates the progress indicator. It turns on the
    /// raycast blocker, but each caller in this class then calls a Show_ hint method, which turns
    /// it off again in the same frame.
    /// </summary>
    public void ShowTutorial_Anim(string message)
    {
        blockRaycast.raycastTarget = true;
        DescriptionAlignment descA = tutorialText.GetComponent<DescriptionAlignment>();
        descA.SetText(message);
        heightCanvas.gameObject.SetActive(true);
        professor.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), duration / 2);

        // Maps progress to an indicator step: 1 gives 1, 2 to 4 give 2, 6 gives 3, and anything
        // above 7 gives 4. Values no branch covers, such as 0, 5 and 7, keep the default of 1.
        int step = 1;
        if (UserData.tutorialStepReady == 1)
        {
            step = 1;
        }
        else if ((UserData.tutorialStepReady > 1) && (UserData.tutorialStepReady < 5))
        {
            step = 2;
        }
        else if ((UserData.tutorialStepReady > 5) && (UserData.tutorialStepReady < 7))
        {
            step = 3;
        }
        else if ((UserData.tutorialStepReady > 7))
        {
            step = 4;
        }
        ShowCurrentStep(step);
    }

    /// <summary>
    /// Pauses running tweens first, so the fade and slide below are not overridden by earlier ones.
    /// </summary>
    public void HideTutorial_Anim()
    {
        professor.DOPause();
        chatBox.DOPause();
        blockRaycast.raycastTarget = false;
        professor.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), duration / 2);
        // Both canvases are deactivated only once the 0.6 s slide finishes.
        chatBox.DOLocalMoveY(-270, duration).OnComplete(() =>
        {
            heightCanvas.gameObject.SetActive(false);
            widthCanvas.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Slides the chat box to local y -270 over 0.3 s and sets the new text only when that slide
    /// completes.
    /// </summary>
    public void SwitchMessage(string message)
    {
        chatBox.DOLocalMoveY(-270, duration / 2).OnComplete(() =>
        {
            DescriptionAlignment descA = tutorialText.GetComponent<DescriptionAlignment>();
            descA.SetText(message);
        });
    }

    #endregion

    #region Lobby

    /// <summary>
    /// Each hint method lets input through by clearing the blocker, then plays its clip; Lobby
    /// clips run on lobbyAnim and PathMap clips on pathMapAnim.
    /// </summary>
    public void Show_Lobby_SwipeLeft()
    {
        blockRaycast.raycastTarget = false;
        lobbyAnim.Play("Tutorial_Lobby_SwipeLeft");
    }

    public void Show_Lobby_SwipeRight()
    {
        blockRaycast.raycastTarget = false;
        lobbyAnim.Play("Tutorial_Lobby_SwipeRight");
    }

    public void Show_Lobby_Tap()
    {
        blockRaycast.raycastTarget = false;
        lobbyAnim.Play("Tutorial_Lobby_Tap");
    }

    #endregion

    #region PathMap

    public void Show_PathMap_SwipeLeft()
    {
        blockRaycast.raycastTarget = false;
        pathMapAnim.Play("Tutorial_PathMap_SwipeLeft");
    }

    public void Show_PathMap_SwipeRight()
    {
        blockRaycast.raycastTarget = false;
        pathMapAnim.Play("Tutorial_PathMap_SwipeRight");
    }

    public void Show_PathMap_ZoomIn()
    {
        blockRaycast.raycastTarget = false;
        pathMapAnim.Play("Tutorial_PathMap_ZoomIn");
    }

    public void Show_PathMap_ZoomOut()
    {
        blockRaycast.raycastTarget = false;
        pathMapAnim.Play("Tutorial_PathMap_ZoomOut");
    }

    public void Show_PathMap_Tap()
    {
        blockRaycast.raycastTarget = false;
        pathMapAnim.Play("Tutorial_PathMap_Tap");
    }
    #endregion

    /// <summary>
    /// During step 7 this pulls the camera toward the tutorial point every frame, alongside the
    /// DOMove tween started in ShowStep7.
    /// </summary>
    private void Update()
    {
        if (startLerpCamera)
        {
            // At orthographic size 8.5 or less the camera also eases toward y -1 at a factor of
            // speed*2*deltaTime, about 0.067 per frame at 60 fps.
            if (cam.orthographicSize <= 8.5f)
            {
                cam.transform.position = Vector3.Lerp(cam.transform.position, new Vector3(cam.transform.position.x, -1f, cam.transform.position.z), speed * 2 * Time.deltaTime);
            }
            // x eases toward the point at speed*deltaTime, about 0.033 per frame at 60 fps, so
            // roughly 3 percent of the remaining gap closes each frame.
            cam.transform.position = Vector3.Lerp(cam.transform.position, new Vector3(pointOnMap.transform.position.x, cam.transform.position.y, cam.transform.position.z), speed * Time.deltaTime);
        }
    }

    #endregion
}
