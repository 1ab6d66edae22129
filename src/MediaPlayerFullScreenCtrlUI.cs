/*
 * Fits a video player panel to the screen's aspect ratio and switches it between a normal view and
 * a full-screen view using DOTween animations. Start shifts videoPlayerUI, videoHolder and
 * videoDescription upward by an amount that depends on Camera.main.aspect, places the title texts
 * on VideoPlayer.instance, and then records startPos. FullScreen and ResetScreen later return the
 * panel to startPos. FullScreen flips fullScreenOn and, when vodPlayer is set, either dims the
 * background, fades the back button and tweens the panel to center at a larger scale, or reverses
 * all of that. The aspect-specific min and Full helpers override the generic scale on wide
 * screens. StartCastScreen and StopCastScreen move videoManager between castCanvas and videoHolder
 * with fixed transforms.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MediaPlayerFullScreenCtrlUI : MonoBehaviour
{
    public bool vodPlayer = true;

    public GameObject m_objVideo;
    private int m_iOrgWidth;
    private int m_iOrgHeight;


    public RectTransform videoPlayerUI;
    public RectTransform videoHolder;
    public RectTransform videoDescription;

    public Image backGround_dark;
    public Image fullScreen_icon;
    public Sprite fullScreen_open, fullScreen_close;

    /// <summary>
    /// True while the full-screen layout is applied. FullScreen flips it and ResetScreen clears it.
    /// </summary>
    public bool fullScreenOn;
    /// <summary>
    /// Local position of videoPlayerUI after all aspect offsets in Start. Both videoPlayerUI and
    /// videoHolder are moved back to this single value when leaving full screen.
    /// </summary>
    Vector2 startPos;

    /// <summary>
    /// Length in seconds of every tween started by this class.
    /// </summary>
    private float duration = 0.5f;
    /// <summary>
    /// videoManagerScaleStart is applied in StopCastScreen when videoManager sits under
    /// videoHolder. videoManagerScaleEnd is applied in StartCastScreen under castCanvas.
    /// </summary>
    private Vector3 videoManagerScaleStart = new Vector3(26.6f, 15f, 1f);
    private Vector3 videoManagerScaleEnd = new Vector3(1915.896f, 1080.392f, 0.9354047f);

    public Button back_bt;
    public Image back_img;
    public ScrollRect scroll;
    public RectTransform center;

    public RectTransform videoManager;
    public RectTransform castCanvas;
    public RectTransform content;

    /// <summary>
    /// Runs on every enable. On the first enable it runs before Start, so startPos is still zero if
    /// ResetScreen is reached then.
    /// </summary>
    void OnEnable()
    {
        scroll.vertical = false;
        Debug.Log("as = " + Camera.main.aspect);

       

        if (fullScreenOn) {
            ResetScreen();
        }

        if (Camera.main.aspect >= 2 && Camera.main.aspect <= 2.1f)
        {
            // Example: at aspect 2.0 this doubling applies, and in Start only the 1.5 to 2.12 band
            // matches, because the 120 band needs an aspect above 2.
            backGround_dark.GetComponent<RectTransform>().localScale = Vector3.one * 2;
        }
    }

    /// <summary>
    /// The three aspect bands are checked independently and can overlap. At aspect 2.1 both the 100
    /// and 120 shifts apply, so the panels rise 220. At 2.15 only the 120 shift applies. At 2.185
    /// no band matches and nothing moves.
    /// </summary>
    IEnumerator Start()
    {

        if (Camera.main.aspect > 2.190000)
        {

            videoPlayerUI.anchoredPosition = new Vector2(videoPlayerUI.anchoredPosition.x, videoPlayerUI.anchoredPosition.y + 200);
            videoHolder.anchoredPosition = new Vector2(videoHolder.anchoredPosition.x, videoHolder.anchoredPosition.y + 200);
            // The titles below are placed relative to videoHolder after its 200 shift and after
            // this half-second wait. Hebrew gets a leftward offset that is larger outside
            // VideoScene. English and French get +110. Any other language leaves the titles
            // untouched.
            yield return new WaitForSeconds(0.5f);

            if (SceneManager.GetActiveScene().name == "VideoScene")
            {
                if (LanguageDataSingleton.S.language == Language.hebrew)
                {

                    VideoPlayer.instance.episodeName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x - 10f, videoHolder.anchoredPosition.y + 180);
                    VideoPlayer.instance.videoName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x - 10f, videoHolder.anchoredPosition.y + 220);
                }
                else if (LanguageDataSingleton.S.language == Language.english
                    || LanguageDataSingleton.S.language == Language.french)
                {

                    VideoPlayer.instance.episodeName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x + 110, videoHolder.anchoredPosition.y + 180);
                    VideoPlayer.instance.videoName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x + 110, videoHolder.anchoredPosition.y + 220);
                }

            }
            else
            {

                if (LanguageDataSingleton.S.language == Language.hebrew)
                {

                    VideoPlayer.instance.episodeName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x - 65f, videoHolder.anchoredPosition.y + 180);
                    VideoPlayer.instance.videoName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x - 65f, videoHolder.anchoredPosition.y + 220);
                }
                else if (LanguageDataSingleton.S.language == Language.english || LanguageDataSingleton.S.language == Language.french)
                {

                    VideoPlayer.instance.episodeName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x + 110, videoHolder.anchoredPosition.y + 180);
                    VideoPlayer.instance.videoName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x + 110, videoHolder.anchoredPosition.y + 220);
                }
            }
            videoDescription.anchoredPosition = new Vector2(videoDescription.anchoredPosition.x, videoDescription.anchoredPosition.y + 200);


            // minFor2400On1080 only acts above 2.2, so for aspects between 2.19 and 2.2 it changes
            // no scale.
            minFor2400On1080();
            startPos = videoPlayerUI.localPosition;
        }

        if (Camera.main.aspect >= 1.5 && Camera.main.aspect < 2.12f)
        {
            videoPlayerUI.anchoredPosition = new Vector2(videoPlayerUI.anchoredPosition.x, videoPlayerUI.anchoredPosition.y + 100);
            videoHolder.anchoredPosition = new Vector2(videoHolder.anchoredPosition.x, videoHolder.anchoredPosition.y + 100);
            videoDescription.anchoredPosition = new Vector2(videoDescription.anchoredPosition.x, videoDescription.anchoredPosition.y + 100);

            if (CastingUIController.instance != null)
            {
                // Skipped when no casting controller exists in the scene.
                CastingUIController.instance.ChangeScreen();
            }

        }

        if (Camera.main.aspect > 2f && Camera.main.aspect < 2.18f)
        {
            videoPlayerUI.anchoredPosition = new Vector2(videoPlayerUI.anchoredPosition.x, videoPlayerUI.anchoredPosition.y + 120);
            videoHolder.anchoredPosition = new Vector2(videoHolder.anchoredPosition.x, videoHolder.anchoredPosition.y + 120);
            videoDescription.anchoredPosition = new Vector2(videoDescription.anchoredPosition.x, videoDescription.anchoredPosition.y + 120);


            // In this band the titles ignore language and scene, with videoName placed 50 above
            // episodeName. At aspect 2.1 videoHolder has already moved 100 from the band above, so
            // the titles follow the combined shift.
            VideoPlayer.instance.episodeName.rectTransform.anchoredPosition =
                        new Vector2(videoHolder.anchoredPosition.x - 10f, videoHolder.anchoredPosition.y + 250);
            VideoPlayer.instance.videoName.rectTransform.anchoredPosition =
                new Vector2(videoHolder.anchoredPosition.x - 10f, videoHolder.anchoredPosition.y + 300);


            // The helper's range is below 2.19, which is wider than this band's below 2.18, so it
            // always acts here.
            minFor2point164251f();
        }
        // Taken after every band so that leaving full screen restores the aspect-adjusted
        // position, not the scene's authored one.
        startPos = videoPlayerUI.localPosition;
    }

    /// <summary>
    /// The flag flips before the vodPlayer check, so with vodPlayer false only fullScreenOn changes
    /// and nothing is animated.
    /// </summary>
    public void FullScreen()
    {
        fullScreenOn = !fullScreenOn;

        if (!vodPlayer)
            return;

        // Pauses tweens still running on these targets from a previous toggle, so a quick second
        // tap starts from wherever they stopped.
        backGround_dark.DOPause();
        videoPlayerUI.DOPause();
        videoHolder.DOPause();
        VideoPlayer.instance.HideCtrls();

        if (fullScreenOn)
        {
            scroll.vertical = false;
            backGround_dark.raycastTarget = true;
            backGround_dark.DOColor(Color.black, duration);
            fullScreen_icon.sprite = fullScreen_close;
            back_bt.interactable = false;
            back_bt.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), duration);
            back_img.DOColor(new Color(0, 0, 0, 0), duration);

            // Entering uses the world position of center, while leaving uses DOLocalMove back to
            // startPos.
            videoPlayerUI.DOMove(center.position, duration);
            videoHolder.DOMove(center.position, duration);

            // Above 2.2 the 85 scale comes from FullFor2400On1080, and above 2 up to 2.19 from
            // FullFor2point164251f. Every other aspect gets 77.
            if (Camera.main.aspect > 2.200000f)
            {
                FullFor2400On1080();
            }
            else if (!(Camera.main.aspect > 2f && Camera.main.aspect < 2.190000f))
            {
                videoPlayerUI.DOScale(new Vector3(77, 77, 1), duration);
                videoHolder.DOScale(new Vector3(77, 77, 1), duration);
            }

            if (Camera.main.aspect > 2f && Camera.main.aspect < 2.190000f)
            {
                FullFor2point164251f();
            }
        }
        else
        {
            // Leaving full screen first tweens to the base scale of 50. On wide aspects the
            // helpers below then start 40-scale tweens on the same targets.
            backGround_dark.raycastTarget = false;
            backGround_dark.DOColor(new Color(0, 0, 0, 0), duration);
            fullScreen_icon.sprite = fullScreen_open;
            back_bt.interactable = true;
            back_bt.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), duration);
            back_img.DOColor(new Color(1, 1, 1, 1), duration);

            // 50 matches the scale ResetScreen assigns directly.
            videoPlayerUI.DOScale(new Vector3(50, 50, 1), duration);
            videoHolder.DOScale(new Vector3(50, 50, 1), duration);

            videoPlayerUI.DOLocalMove(startPos, duration);
            videoHolder.DOLocalMove(startPos, duration);

            if (Camera.main.aspect > 2.20000f)
            {
                minFor2400On1080();
            }

            if (Camera.main.aspect > 2f && Camera.main.aspect < 2.190000f)
            {
                minFor2point164251f();
            }
        }
    }

    /// <summary>
    /// Reduced layout for aspects strictly between 2 and 2.19: panel scale 40, movieControls at 1,
    /// and body and descriptionCon at 0.9. Outside that range it does nothing. Start, FullScreen
    /// and ResetScreen call it.
    /// </summary>
    public void minFor2point164251f()
    {
        if (Camera.main.aspect > 2f && Camera.main.aspect < 2.19000f)
        {
            VideoPlayer.instance.movieControls.GetComponent<RectTransform>().DOScale(Vector3.one, duration);
            videoPlayerUI.DOScale(new Vector3(40, 40, 1), duration);
            videoHolder.DOScale(new Vector3(40, 40, 1), duration);
            VideoPlayer.instance.body.DOScale(new Vector3(0.9f, 0.9f, 0.9f), duration);

            if (VideoPlayer.instance.descriptionCon != null)
            {
                VideoPlayer.instance.descriptionCon.DOScale(new Vector3(0.9f, 0.9f, 0.9f), duration);
            }
        }
    }

    /// <summary>
    /// Full-screen counterpart for the same 2 to 2.19 range: panel scale 85, with movieControls
    /// shrunk to 0.73 in x and y.
    /// </summary>
    private void FullFor2point164251f()
    {
        if (Camera.main.aspect > 2f && Camera.main.aspect < 2.19000f)
            {
            Debug.Log("as = " + Camera.main.aspect + "wtf!!!!");
            videoPlayerUI.DOScale(new Vector3(85, 85, 1), duration);
            videoHolder.DOScale(new Vector3(85, 85, 1), duration);
            VideoPlayer.instance.movieControls.GetComponent<RectTransform>().DOScale(new Vector3(0.73f, 0.73f, 0.83f), duration);
        }
    }

    /// <summary>
    /// Same reduced layout as minFor2point164251f, but only for aspects above 2.2. The two ranges
    /// do not meet, leaving 2.19 to 2.2 with neither.
    /// </summary>
    public void minFor2400On1080()
    {
        if (Camera.main.aspect > 2.200000f)
        {

            VideoPlayer.instance.movieControls.GetComponent<RectTransform>().DOScale(Vector3.one, duration);
            videoPlayerUI.DOScale(new Vector3(40, 40, 1), duration);
            videoHolder.DOScale(new Vector3(40, 40, 1), duration);
            VideoPlayer.instance.body.DOScale(new Vector3(0.9f, 0.9f, 0.9f), duration);

            if (VideoPlayer.instance.descriptionCon != null)
            {
                VideoPlayer.instance.descriptionCon.DOScale(new Vector3(0.9f, 0.9f, 0.9f), duration);
            }
        }
    }
    /// <summary>
    /// Full-screen scale of 85 for aspects above 2.2, paired with minFor2400On1080.
    /// </summary>
    private void FullFor2400On1080()
    {
        if (Camera.main.aspect > 2.200000f)
        {
            Debug.Log("as = " + Camera.main.aspect + "wtf!!!!");
            videoPlayerUI.DOScale(new Vector3(85, 85, 1), duration);
            videoHolder.DOScale(new Vector3(85, 85, 1), duration);
            VideoPlayer.instance.movieControls.GetComponent<RectTransform>().DOScale(new Vector3(0.73f, 0.73f, 0.83f), duration);

        }
    }
    /// <summary>
    /// After SetParent, the local position and scale are overwritten, so the previous world
    /// transform does not carry over. Making videoManager the last sibling draws it above
    /// castCanvas's other children.
    /// </summary>
    public void StartCastScreen()
    {
        castCanvas.gameObject.SetActive(true);
        videoManager.SetParent(castCanvas);
        videoManager.localPosition = new Vector3(0, 0, -1);
        videoManager.localScale = videoManagerScaleEnd;
        videoManager.SetAsLastSibling();
    }
    /// <summary>
    /// Returns videoManager under videoHolder as the first sibling, so it is drawn behind the
    /// holder's other children, at local z 5.
    /// </summary>
    public void StopCastScreen()
    {
        castCanvas.gameObject.SetActive(false);
        videoManager.SetParent(videoHolder);
        videoManager.localPosition = new Vector3(0, 0, 5);
        videoManager.localScale = videoManagerScaleStart;
        videoManager.SetAsFirstSibling();
    }

    /// <summary>
    /// Assigns values directly instead of tweening, so the normal layout is in place at once when
    /// called from OnEnable. On wide aspects the helper calls at the end then start 40-scale
    /// tweens, so the panel snaps to 50 and then animates to 40. descriptionCon tweens to 1 here
    /// and then to 0.9 on those aspects.
    /// </summary>
    public void ResetScreen()
    {
        fullScreenOn = false;
        back_bt.interactable = true;
        fullScreen_icon.sprite = fullScreen_open;
        back_bt.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        back_img.color = new Color(1, 1, 1, 1);
        backGround_dark.raycastTarget = false;
        backGround_dark.color = new Color(0, 0, 0, 0);
        videoPlayerUI.localScale = new Vector3(50, 50, 1);
        videoHolder.localScale = new Vector3(50, 50, 1);
        videoPlayerUI.localPosition = startPos;
        videoHolder.localPosition = startPos;

        if (VideoPlayer.instance.descriptionCon != null)
        {
            VideoPlayer.instance.descriptionCon.DOScale(Vector3.one, duration);
        }

        VideoPlayer.instance.movieControls.GetComponent<RectTransform>().localScale = Vector3.one;

        if (Camera.main.aspect > 2.200000f)
        {
            minFor2400On1080();
        }

        minFor2point164251f();
    }
}
