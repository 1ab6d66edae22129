/*
 * Runs the level-complete popup. BuildWinPopUp records the results, tints the panel by topic, sets
 * the texts and starts AnimatePopup. AnimatePopup waits for the loading fade, then runs the star
 * and crown count-up coroutines side by side and locks map input. ClosePopup unlocks input and
 * picks what follows: UnlockPopUp for an item unlock, a zoom to the station's lock for an
 * animation unlock, or the stats bar and the map camera move. IsShowingPopup is cleared on close,
 * on scene change and on disable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Lean.Touch;
using UnityEngine.SceneManagement;

public class WinPopUp : MonoBehaviour {

    public static WinPopUp instance;

    [SerializeField]
    PathMapLogic _pathMapLogic;

    public bool IsShowingPopup = false;

    public LeanSideCamera2D panScript;
    public LeanTouch pinchScript;
    public TouchRaycast raycastScript;

    private Animator animator;

    public GameObject[] stars;

    public Image backImage;
    public Image header;
    public Image close;

    public Color englishColor;
    public Color mathColor;
    public Color lifeColor;

    public Image avatar;

    public Text rank;
    public Text crowns;

    int levelNo;
    public Text levelText;
    public Text playText;

    public CanvasGroup canGroup;

    public ParticleSystem confettiParticles;

    int crownsNumber;

    bool itemUnlocked = false;
    bool animationUnlocked = false;

    public RectTransform level_title;
    public RectTransform level_circle;

    public GameObject keyObject;

    public AudioSource audioSrc;
    public AudioClip openClip;

    public AudioSource starsAudioSource;
    public AudioClip star1Clip;
    public AudioClip star2Clip;
    public AudioClip star3Clip;

    public AudioSource confettiAudioSource;
    public AudioClip confettiClip;

    public AudioSource crownsAudioSource;
    public AudioClip crownsCountClip;

    public RectTransform holder;

    private void Awake()
    {
        WinPopUp.instance = this;
        animator = GetComponent<Animator>();

        // Only aspects from 2 to 2.2, e.g. 19.5:9 ≈ 2.17, shrink the holder to 80 percent.
        if (Camera.main.aspect >= 2f && Camera.main.aspect <= 2.2f)
        {
            holder.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void OnEnable()
    {
        // Runs on each enable so the title/circle sides and the title alignment follow the current
        // text direction.
        if (!TextsHolder._instance.RTL)
        {
            level_title.anchoredPosition = new Vector2(-158.25f, 0);
            level_circle.anchoredPosition = new Vector2(88.25f, 0);
            level_title.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
        }
        else
        {
            level_title.anchoredPosition = new Vector2(120, 0);
            level_circle.anchoredPosition = new Vector2(-130, 0);
            level_title.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        }

        // Paired with the removal in OnDisable, so each enable adds exactly one handler.
        SceneManager.activeSceneChanged += SceneManagerOnactiveSceneChanged;
    }

    private void SceneManagerOnactiveSceneChanged(Scene arg0, Scene scene)
    {
        IsShowingPopup = false;
    }


    public void BuildWinPopUp(string _topic, string _comment, int _starsNumber, int _crownsNumber, int _levelNo, bool _itemUnlocked, bool _animationUnlocked)
    {
        // Resets the camera to its maximum orthographic size before the popup shows.
        if (panScript.Camera.orthographicSize != panScript.Maximum)
        {
            panScript.Camera.orthographicSize = panScript.Maximum;
        }

        IsShowingPopup = true;

        
        if (StatsBar.instance)
        {
            StatsBar.instance.canShow = true;
            StatsBar.instance.HideStatsBar();
        }

        keyObject.SetActive(_animationUnlocked);

        // Kept in a field because the stars animate later, once AnimatePopup gets past the loading
        // fade.
        starsToAnimate = _starsNumber;

        // Zero stars turns the button into a replay label; any other count shows next.
        if (_starsNumber == 0) {
            playText.text = TextsHolder._instance.GetTextForKey("nxt_btn_replay", true);
                  
        }
        else
        {
            playText.text = TextsHolder._instance.GetTextForKey("nxt_btn_next", true);            
        }

        crownsNumber = _crownsNumber;

        itemUnlocked = _itemUnlocked;
        animationUnlocked = _animationUnlocked;

        // Backgrounds use the topic color at 176/255, about 69 percent alpha; an unmatched topic
        // leaves the previous colors in place.
        switch (_topic)
        {
            case "english":
                backImage.color = new Color(englishColor.r, englishColor.g, englishColor.b, 176f / 255f);
                header.color = englishColor;
                close.color = mathColor;
                break;
            case "math":
                backImage.color = new Color(mathColor.r, mathColor.g, mathColor.b, 176f / 255f);
                header.color = mathColor;
                close.color = englishColor;
                break;
            case "facts of life":
                backImage.color = new Color(lifeColor.r, lifeColor.g, lifeColor.b, 176f / 255f);
                header.color = lifeColor;
                close.color = englishColor;
                break;
        }

        levelNo = _levelNo;
        levelText.text = _levelNo.ToString();

        rank.text = MainConfig.Instance.GetCommentForCrowns(_crownsNumber);

        // Reset so the crown count-up always starts from zero.
        crowns.text = "0";

        StartCoroutine(AnimatePopup());
    }

    IEnumerator AnimatePopup()
    {

        // Polls once per frame until the loading fade screen is inactive.
        while (GenericLoading._instance.fadeScreen.activeSelf)
        {
            yield return null;
        }

        // Hiding all stars first means a zero-star result shows none, since AnimateStars then
        // exits at once.
        SetStarsIncative();

        StartCoroutine(AnimateStars(starsToAnimate));
        StartCoroutine(AnimateCrowns());

        avatar.sprite = Resources.Load<Sprite>("Avatars/Avatar" + ChildData.avatarId);

        panScript.getPan = false;
        pinchScript.enabled = false;
        raycastScript.playingVideo = true;
        animator.SetTrigger("show");

        PlaySound();
    }

    public void PlaySound()
    {
        if (audioSrc)
            audioSrc.PlayOneShot(openClip);
    }

    /// <summary>
    /// Timing: a one-second pause, then star one, then stars two and three half a second apart;
    /// confetti plays from three stars up, and counts above three still show three. Needs at least
    /// three entries in stars.
    /// </summary>
    IEnumerator AnimateStars(int _starsNumber)
    {
        if (_starsNumber == 0)
        {
            yield break;
        }

        stars[0].SetActive(false);
        stars[1].SetActive(false);
        stars[2].SetActive(false);

        yield return new WaitForSeconds(1f);

        if (_starsNumber >= 3)
        {
            confettiParticles.Play();
            confettiAudioSource.PlayOneShot(confettiClip);
        }


        stars[0].SetActive(true);
        starsAudioSource.PlayOneShot(star1Clip);

        yield return new WaitForSeconds(0.5f);

        if (_starsNumber > 1)
        {
            stars[1].SetActive(true);
            starsAudioSource.PlayOneShot(star2Clip);

            yield return new WaitForSeconds(0.5f);

            if (_starsNumber > 2)
            {
                stars[2].SetActive(true);
                starsAudioSource.PlayOneShot(star3Clip);
            }
        }




    }

    /// <summary>
    /// Ticks slow down near the end, using integer division. Example with 100 crowns: (100/8)*7 =
    /// 84, so values 0–83 wait 0.01 s, 84–94 wait 0.03 s and 95–99 wait 0.1 s. With zero crowns the
    /// loop is skipped and the sound stops at once.
    /// </summary>
    IEnumerator AnimateCrowns()
    {
        yield return new WaitForSeconds(0.5f);

        crownsAudioSource.Play();

        int tempAmount = 0;
        while (tempAmount < crownsNumber)
        {
            if (tempAmount < (crownsNumber / 8) * 7) {
                yield return new WaitForSeconds(0.01f);
            }
            else if (tempAmount < crownsNumber - 5)
            {
                yield return new WaitForSeconds(0.03f);
            } else
            {
                yield return new WaitForSeconds(0.1f);
            }
            
            crowns.text = (tempAmount += 1).ToString();
        }

        crownsAudioSource.Stop();
    }

    void SetStarsIncative()
    {
        stars[0].SetActive(false);
        stars[1].SetActive(false);
        stars[2].SetActive(false);
    }

    int starsToAnimate = 0;

    public void ClosePopup(bool goNextLevel)
    {

        // In tutorial steps 5 or 6, an item unlock keeps the map from advancing to the next
        // station.
        if (UserData.tutorialStepReady == 5 && itemUnlocked || UserData.tutorialStepReady == 6 && itemUnlocked)
        {
            goNextLevel = false;
        }

        IsShowingPopup = false;

        confettiParticles.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);

        animator.SetTrigger("hide");
        panScript.getPan = true;
        pinchScript.enabled = true;
        raycastScript.playingVideo = false;

        PathMapLogic mapLogic = FindObjectOfType<PathMapLogic>();

            // Set in every branch; the animation-unlock branch clears it again below.
            mapLogic.goNextStation = goNextLevel;

        if (goNextLevel)
        {
            // When advancing, the map's current station and the camera's chosen station both move
            // to this level.
            mapLogic.SetCurStationTo(levelNo);
            CameraMooving._instance.choosenStation = mapLogic.GetStationForNo(levelNo);
        }

        Debug.Log("Checking unlock status...");

        if (itemUnlocked)
        {
            Debug.Log("itemUnlocked");
            // UnlockPopUp takes over from here, and its own ClosePopup does the lock zoom or
            // camera move later.
            UnlockPopUp.instance.SetScoreObjItem(crownsNumber, animationUnlocked,levelNo);
        }
        else
        {
            if (animationUnlocked)
            {
                Debug.Log("animationUnlocked");
                mapLogic.goNextStation = false;//so that the camera will know to zoom into this lock... too bad the animation can't play with .goNextLevel

                Debug.Log("should open animation here... Lock no: " + levelNo);

                bool lockFound = false;

                // The first "lock" object whose stationNo equals levelNo is used; the lock
                // receives goNextLevel, and the camera's zooming flag is cleared before zooming in
                // on it.
                GameObject[] locks = GameObject.FindGameObjectsWithTag("lock");

                for (int i = 0; i < locks.Length; i++)
                {
                    LockAnimationController _lockAnimationController = locks[i].GetComponent<LockAnimationController>();
                    if (_lockAnimationController.stationNo == levelNo)
                    {
                        Debug.Log("lockfound");
                        _lockAnimationController.goNextStation = goNextLevel;
                        CameraMooving._instance.zooming = false;
                        CameraMooving._instance.ZoomInToPos(locks[i].transform.position, true, _lockAnimationController);
                        lockFound = true;
                        break;
                    }
                }

                // Without a matching lock, falls back to the stats bar and the map's post-win
                // camera move.
                if (!lockFound)
                {
                    Debug.Log("lock not found!!!!");
                    if (StatsBar.instance)
                    {
                        StatsBar.instance.ShowStatsBar();
                        StatsBar.instance.canShow = false;
                    }

                    mapLogic.AnimateCameraAfterWinPopup();
                    return;
                }
            }
            else
            {
                Debug.Log("should animate camera");
                if (StatsBar.instance)
                {
                    StatsBar.instance.ShowStatsBar();
                    StatsBar.instance.canShow = false;
                }

                mapLogic.AnimateCameraAfterWinPopup();
            }
        }
    }



    private void OnDisable()
    {
        SceneManager.activeSceneChanged -= SceneManagerOnactiveSceneChanged;
        // Also cleared here, so a popup disabled without ClosePopup does not stay marked as
        // showing.
        IsShowingPopup = false;
    }
}
