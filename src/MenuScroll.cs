/*
 * Drives a looping horizontal lobby carousel. Each Update measures every element's horizontal
 * offset from the center marker, wraps elements that drift more than four widths away to the
 * opposite end, and picks the nearest element as the selection. It then cross-fades the sound
 * zones, swaps the shortcut sprites and, when not dragging, eases the content toward the selected
 * element. OnEnable must run before Update because it allocates the distance arrays. Drag
 * callbacks and shortcut taps set dragging, once, timeCurr and timeToDist, which gate that easing;
 * ShortCutGoTo tweens to an element and then loads its scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuScroll : MonoBehaviour
{
    public ScrollRect scroll;
    public RectTransform content;
    public RectTransform center;

    private float lerpSpeed = 2.5f;

    public RectTransform[] menuElements;

    private RectTransform canvas;

    /// <summary>
    /// Widths (sizeDelta.x) of each element, captured in OnEnable; used for the wrap threshold and
    /// to place a wrapped element edge to edge with the current end element.
    /// </summary>
    private float[] elementsWidth;

    /// <summary>
    /// Per element, the absolute horizontal offset from center times the canvas scale; the smallest
    /// entry decides minButtonNum.
    /// </summary>
    private float[] distance;
    /// <summary>
    /// Signed world offset, center minus element: positive means the element lies left of center.
    /// </summary>
    private float[] distanceReposition;

    /// <summary>
    /// Index of the element nearest center, recomputed every Update; it indexes lobbySound,
    /// soundZones, the points arrays and the title arrays in parallel.
    /// </summary>
    private int minButtonNum;

    /// <summary>
    /// True while the user drags or a programmatic move tweens the content; while set, Update does
    /// not ease toward the nearest element.
    /// </summary>
    private bool dragging;

    public float duration = 0.5f;
    public float durationLerp = 1f;
    /// <summary>
    /// Index currently bounced and the last index BounceIcon was called with; -1 means none yet.
    /// </summary>
    private int animIndex = -1;
    private int animPreviosIndex = -1;

    public RectTransform shortcutBar;
    public Image[] shortcutsImage;

    private int previousID;

    public Sprite[] arrColors;
    public Sprite[] arrBlack;

    public bool introAnimDone = false;

    /// <summary>
    /// Release speed used to size timeToDist for a fast fling; overwritten with the absolute scroll
    /// speed when latched.
    /// </summary>
    private float velocity = 800f;

    public AudioSource audioS;
    public AudioSource audioSecond;

    /// <summary>
    /// Bounce sequences played for the current selection; capped at three, and only the first plays
    /// at full volume.
    /// </summary>
    private int animCount;

    /// <summary>
    /// Seconds since the last bounce or ShowBar(true); BounceIcon waits for five of them.
    /// </summary>
    private float timerForBounce;

    public LobbySoundZone[] soundZones;

    public LobbySound[] lobbySound;

    /// <summary>
    /// Per zone, left and right markers. While center lies between a zone's pair only that zone
    /// plays; between one zone's Max and the next zone's Min the two are cross-faded.
    /// </summary>
    public RectTransform[] points_Min;
    public RectTransform[] points_Max;

    private float[] pointDistance_Min;
    private float[] pointDistance_Max;

    /// <summary>
    /// Zone whose entry SetSoundLevel last handled; -1 forces the entry branch on the first pass.
    /// </summary>
    private int previousSoundId= -1;


    /// <summary>
    /// loopCount mirrors the current zone's loopNo; previousLoopCount snapshots it when the
    /// selection changes and is zeroed while center is inside a zone.
    /// </summary>
    private int loopCount;
    private int previousLoopCount;

    public Color[] backgroundTitle_Color;
    public Color[] title_Color;

    public string[] title_text;

    /// <summary>
    /// Seconds since the title was last shown; after four seconds on the same selection the title
    /// is hidden, and isHide stops repeated hide calls.
    /// </summary>
    private float timeForHide;
    private bool isHide;

    /// <summary>
    /// Fills six localized titles, so title_text needs at least six slots. It then finds the Canvas
    /// for its scale, caches element widths, adjusts the shortcut icons on small wide screens and
    /// allocates the distance arrays.
    /// </summary>
    void OnEnable()
    {
       
        title_text[0] = TextsHolder._instance.GetTextForKey("lobby_path", true);
        title_text[1] = TextsHolder._instance.GetTextForKey("lobby_vod", true);
        title_text[2] = TextsHolder._instance.GetTextForKey("lobby_games", true);
        title_text[3] = TextsHolder._instance.GetTextForKey("lobby_music", true);
        title_text[4] = TextsHolder._instance.GetTextForKey("lobby_downloads", true);
        title_text[5] = TextsHolder._instance.GetTextForKey("lobby_avatar", true);

        this.canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        elementsWidth = new float[menuElements.Length];
        for (int i = 0; i < menuElements.Length; i++)
        {
            elementsWidth[i] = menuElements[i].sizeDelta.x;
        }

        // Only for aspect ratios of 1.5 or wider; on such screens ShowBar also leaves the bar in
        // place.
        if (Camera.main.aspect >= 1.5)
        {
            // Physical diagonal in inches from pixels and DPI; for example 1920x1080 at 320 dpi
            // gives 6 by 3.375 inches, a diagonal of about 6.9, so the icons shrink.
            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;
            float diagonalSize = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));


            if (diagonalSize < 7.0f)
            {

                for (int i = 0; i < shortcutsImage.Length; i++)
                {
                    shortcutsImage[i].rectTransform.sizeDelta = new Vector2(110f, 110f);
                }
                // Shrunk to 110, the row is spread outward: icons 0, 1 and 2 move left by 75, 50
                // and 25, and icons 5, 4 and 3 move right by the same amounts, so at least six
                // icons are required.
                shortcutsImage[0].rectTransform.localPosition = new Vector3(shortcutsImage[0].rectTransform.localPosition.x - 75, shortcutsImage[0].rectTransform.localPosition.y, 0f);
                shortcutsImage[1].rectTransform.localPosition = new Vector3(shortcutsImage[1].rectTransform.localPosition.x - 50, shortcutsImage[1].rectTransform.localPosition.y, 0f);
                shortcutsImage[2].rectTransform.localPosition = new Vector3(shortcutsImage[2].rectTransform.localPosition.x - 25, shortcutsImage[2].rectTransform.localPosition.y, 0f);
                shortcutsImage[5].rectTransform.localPosition = new Vector3(shortcutsImage[5].rectTransform.localPosition.x + 75, shortcutsImage[5].rectTransform.localPosition.y, 0f);
                shortcutsImage[4].rectTransform.localPosition = new Vector3(shortcutsImage[4].rectTransform.localPosition.x + 50, shortcutsImage[4].rectTransform.localPosition.y, 0f);
                shortcutsImage[3].rectTransform.localPosition = new Vector3(shortcutsImage[3].rectTransform.localPosition.x + 25, shortcutsImage[3].rectTransform.localPosition.y, 0f);
            }
        }

        CalculateDistance();


    }

    /// <summary>
    /// Silences every sound zone before SetSoundLevel starts cross-fading them.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < soundZones.Length; i++)
        {
            soundZones[i].SetSoundLevel(0f);
        }
    }

    /// <summary>
    /// The point arrays take the points_Min and points_Max lengths, but SetSoundLevel fills both
    /// using the points_Min count, so the two marker arrays must be equally long.
    /// </summary>
    private void CalculateDistance()
    {
        this.pointDistance_Min = new float[points_Min.Length];
        this.pointDistance_Max = new float[points_Max.Length];

        this.distanceReposition = new float[menuElements.Length];
        this.distance = new float[menuElements.Length];

        ReCalculate();
    }

    /// <summary>
    /// Seeds distance and distanceReposition from the current layout with the same formula Update
    /// repeats every frame.
    /// </summary>
    private void ReCalculate()
    {
        for (int i = 0; i < menuElements.Length; i++)
        {
            this.distanceReposition[i] = center.position.x - menuElements[i].position.x;
            this.distance[i] = Mathf.Abs(this.distanceReposition[i] * canvas.localScale.x);
        }
    }

    /// <summary>
    /// Cross-fades lobby zone audio from the center marker's x, compared with each zone's Min and
    /// Max markers, all scaled by the canvas scale. Nothing happens until introAnimDone. Inside the
    /// current zone's span that zone is lerped in and the others are silenced. In a gap between
    /// spans the two neighbouring zones get complementary levels. Anywhere else the levels stay as
    /// they were.
    /// </summary>
    private void SetSoundLevel()
    {
        if (!introAnimDone)
            return;

        for (int i = 0; i < points_Min.Length; i++)
        {
            // Marker positions are made absolute after scaling, so the comparisons below assume
            // the markers share the sign of center's x.
            this.pointDistance_Min[i] = this.points_Min[i].position.x;
            this.pointDistance_Min[i] = Mathf.Abs(this.pointDistance_Min[i] * canvas.localScale.x);

            this.pointDistance_Max[i] = this.points_Max[i].position.x;
            this.pointDistance_Max[i] = Mathf.Abs(this.pointDistance_Max[i] * canvas.localScale.x);

        }


        // Runs once per change of nearest element: it snapshots the loop count, restarts the new
        // zone's loop counter and the ambient timer, and turns the ambient track down for element
        // 3 and up for any other.
        if (previousSoundId != minButtonNum)
        {
            previousSoundId = minButtonNum;
            previousLoopCount = loopCount;
            lobbySound[minButtonNum].ResetLoop();


            timeForMute_Ambient = 0f;
            isAmbient = false;

            if(minButtonNum == 3)
            {
                ambient.VolumeDown();
            }
            else
            {
                ambient.VolumeUp();
            }

        }


        loopCount = lobbySound[minButtonNum].loopNo;

        
        int _nextMinButton = -1;
        int _prevMinButton = -1;

        // Center lies inside the current zone's Min to Max span.
        if (center.position.x * this.canvas.localScale.x < pointDistance_Max[minButtonNum] && center.position.x * this.canvas.localScale.x > pointDistance_Min[minButtonNum])
        {
            for (int i = 0; i < soundZones.Length; i++)
            {
                
                if (minButtonNum == i)
                {
                    previousLoopCount = 0;
                    soundZones[minButtonNum].LerpSoundLevel();

                    // After 30 seconds in a zone other than 3, the ambient track is faded once;
                    // isAmbient blocks a repeat until the selection changes.
                    if(timeForMute_Ambient > 30 && minButtonNum != 3 && !isAmbient)
                    {            
                        ambient.FadeInactive();
                        isAmbient = true;
                    }
                   

                }
                else
                {
                    soundZones[i].Stop_LerpSoundLevel();
                    soundZones[i].SetSoundLevel(0f);
                }

            }
            return;
        }
        else
        {
            // Neighbour indices wrap around the ring: after the last zone comes 0 and before 0
            // comes 5, so the wrap assumes six zones.
            if (minButtonNum + 1 < pointDistance_Max.Length)
                _nextMinButton = minButtonNum + 1;
            else
                _nextMinButton = 0;

            if (minButtonNum - 1 < 0)
                _prevMinButton = 5;
            else
                _prevMinButton = minButtonNum - 1;
        }

        // Gap to the right, between this zone's Max and the next zone's Min. For example, with Max
        // 100, next Min 200 and center 180, this zone gets 0.2 and the next gets 0.8; at 150 both
        // get 0.5.
        if (center.position.x * this.canvas.localScale.x < pointDistance_Min[_nextMinButton] && center.position.x * this.canvas.localScale.x > pointDistance_Max[minButtonNum])
        {
            soundZones[minButtonNum].SetSoundLevel(CalculateSoundVolume(pointDistance_Min[_nextMinButton], pointDistance_Max[minButtonNum], center.position.x * canvas.localScale.x, minButtonNum, loopCount));

            soundZones[_nextMinButton].SetSoundLevel(CalculateSoundVolume(pointDistance_Max[minButtonNum], pointDistance_Min[_nextMinButton], center.position.x * canvas.localScale.x, _nextMinButton, previousLoopCount));
        }

        else if (center.position.x * this.canvas.localScale.x < pointDistance_Min[minButtonNum] && center.position.x * this.canvas.localScale.x > pointDistance_Max[_prevMinButton])
        {
            // Gap to the left, between the previous zone's Max and this zone's Min, split the same
            // way in mirror.
            soundZones[minButtonNum].SetSoundLevel(CalculateSoundVolume(pointDistance_Max[_prevMinButton], pointDistance_Min[minButtonNum], center.position.x * canvas.localScale.x, minButtonNum, loopCount));

            soundZones[_prevMinButton].SetSoundLevel(CalculateSoundVolume(pointDistance_Min[minButtonNum], pointDistance_Max[_prevMinButton], center.position.x * this.canvas.localScale.x, _prevMinButton, previousLoopCount));

        }

      

    }


    /// <summary>
    /// Inputs are made absolute, then the method returns (center - pos1) / (pos2 - pos1): 0 when
    /// center sits at pos1, 1 at pos2, linear between, and outside 0 to 1 beyond them. Equal pos1
    /// and pos2 make the denominator zero.
    /// </summary>
    private float CalculateSoundVolume(float pos1, float pos2, float center, int index, int loopCount)
    {
        pos1 = Mathf.Abs(pos1);
        pos2 = Mathf.Abs(pos2);
        center = Mathf.Abs(center);

        float _totalDistance = pos2 - pos1;
        float _distance = (pos2 - center) / _totalDistance * 100f;

        float _hold = (100f - _distance) / 100f;

        return _hold;
    }

    /// <summary>
    /// Seconds since the nearest element last changed; drives the 30 second ambient fade.
    /// </summary>
    private float timeForMute_Ambient;
    private bool isAmbient;

    public MusicPattern ambient;


    /// <summary>
    /// Set once the ease's start point and duration are latched; EndDrag and finished programmatic
    /// moves clear it so the next release latches again.
    /// </summary>
    private bool once;

    /// <summary>
    /// timeToDist is the ease length in seconds, timeCurr the time elapsed in it, and startX the
    /// content x when it was latched.
    /// </summary>
    private float timeToDist;
    private float timeCurr;
    private float startX;

    /// <summary>
    /// Per frame it advances the timers, wraps and measures the elements and picks the nearest,
    /// then updates sound and shortcuts. It then either eases toward the nearest element or, during
    /// a drag that has moved the selection more than 100 units away, hides the title.
    /// </summary>
    void Update()
    {
        timerForBounce += Time.deltaTime;
        timeForHide += Time.deltaTime;
        timeForMute_Ambient += Time.deltaTime;

        for (int i = 0; i < menuElements.Length; i++)
        {
            this.distanceReposition[i] = center.position.x - menuElements[i].position.x;
            this.distance[i] = Mathf.Abs(this.distanceReposition[i] * this.canvas.localScale.x);

            // An element more than four of its widths left of center moves just right of the
            // rightmost element so the ring never runs out. For example, with the rightmost at x
            // 600 and both widths 200, it lands at 600 + 100 + 100 = 800.
            if (this.distanceReposition[i] > elementsWidth[i] * 4 * canvas.localScale.x)
            {

                Vector2 curPos = this.menuElements[i].anchoredPosition;
                float y = this.menuElements[i].anchoredPosition.y;

                int maxId = 0;

                for (int j = 0; j < menuElements.Length; j++)
                {
                    if (menuElements[j].anchoredPosition.x > menuElements[maxId].anchoredPosition.x)
                        maxId = j;
                }

                this.menuElements[i].anchoredPosition = new Vector2(menuElements[maxId].anchoredPosition.x + (elementsWidth[maxId] / 2) + (elementsWidth[i] / 2), y);

                // Moves it last in the hierarchy to match its new place at the right end.
                menuElements[i].SetAsLastSibling();

            }
            // Mirror case: an element far right of center moves just left of the leftmost element
            // and first in the hierarchy.
            if (this.distanceReposition[i] < -elementsWidth[i] * 4 * canvas.localScale.x)
            {
                Vector2 curPos = this.menuElements[i].anchoredPosition;

                float y = this.menuElements[i].anchoredPosition.y;

                int minId = 0;

                for (int j = 0; j < menuElements.Length; j++)
                {
                    if (menuElements[j].anchoredPosition.x < menuElements[minId].anchoredPosition.x)
                        minId = j;
                }

                this.menuElements[i].anchoredPosition = new Vector2(menuElements[minId].anchoredPosition.x - (elementsWidth[minId] / 2) - (elementsWidth[i] / 2), y);

                menuElements[i].SetAsFirstSibling();


            }
        }

        // On ties the highest index wins, because later matches overwrite earlier ones.
        for (int i = 0; i < menuElements.Length; i++)
        {
            if (Mathf.Min(distance) == distance[i])
            {
                this.minButtonNum = i;
            }
        }

        SetSoundLevel();



        if (minButtonNum >= 0 && minButtonNum < menuElements.Length)
            ChangeShortcutsSprite(minButtonNum);

        if (!dragging && introAnimDone)
        {
            // Easing starts only once the free scroll has slowed below 800 units per second.
            if (scroll.velocity.x < 800 && scroll.velocity.x > -800)
            {
                // A release still above 700 sizes the ease so the remaining offset is covered at
                // that speed. For example, a world offset of 14 at 1400 units per second and
                // canvas scale 0.01 gives 14 / 1400 / 0.01 = 1 second.
                if (!once && (scroll.velocity.x > 700 || scroll.velocity.x < -700))
                {
                    velocity = Mathf.Abs(scroll.velocity.x);
                    
                    timeToDist = Mathf.Abs(distanceReposition[minButtonNum]) / velocity / canvas.localScale.x;

                    once = true;
                    timeCurr = 0;

                    startX = content.anchoredPosition.x;
                }
                else if (!once && scroll.velocity.x < 700 && scroll.velocity.x > -700)
                {
                    // Slower releases ease over a fixed one second.
                    timeToDist =1f;
                    once = true;
                    timeCurr = 0;

                    startX = content.anchoredPosition.x;
                }

                if (minButtonNum >= 0 && minButtonNum < menuElements.Length)
                {
                    // The target is the negated anchored x of the nearest element, which brings
                    // that element to the content's origin.
                    LerpToBttn(-menuElements[minButtonNum].anchoredPosition.x);

                    // A new selection shows its title; staying on the same one for more than four
                    // seconds hides it.
                    if (minButtonNum != previousID)
                    {
                        ShowTitle();
                    }
                    else if (minButtonNum == previousID && timeForHide > 4)
                    {
                        HideTitle();
                    }

                    previousID = minButtonNum;
                }
            }
        }
        else if (dragging && distance[minButtonNum] > 100)
        {
            // Keeping once set during the drag stops a fresh ease from being latched until EndDrag
            // clears it.
            HideTitle();
            once = true;
        }
    }

    /// <summary>
    /// Restarts the hide timer and sends the nearest element's title and colours to the stats bar,
    /// passing true here and false from HideTitle.
    /// </summary>
    public void ShowTitle()
    {
        timeForHide = 0f;
        isHide = false;
        StatsBar.instance.HideLobbyTitle(title_text[minButtonNum], title_Color[minButtonNum], backgroundTitle_Color[minButtonNum], true);
    }
    public void HideTitle()
    {
        if (!isHide)
        {
            StatsBar.instance.HideLobbyTitle(title_text[minButtonNum], title_Color[minButtonNum], backgroundTitle_Color[minButtonNum], false);
            isHide = true;
        }

    }


    /// <summary>
    /// Moves content x linearly from startX to the target as timeCurr / timeToDist runs from 0 to
    /// 1, then holds it. For example, 0.5 s into a 1 s ease from 0 to -400 puts content at -200.
    /// </summary>
    private void LerpToBttn(float position)
    {
        timeCurr += Time.deltaTime;

        float percentage = timeCurr / timeToDist;

        if (percentage > 1)
            percentage = 1;

        float newX = Mathf.Lerp(startX, position, percentage);
        Vector2 newPosition = new Vector2(newX, content.anchoredPosition.y);

        content.anchoredPosition = newPosition;
    }

    /// <summary>
    /// Ignored until the intro finishes; pauses any running content tween so the drag takes over.
    /// </summary>
    public void StartDrag()
    {

        if (introAnimDone)
        {
            content.DOPause();
            dragging = true;
            once = true;
        }

    }

    /// <summary>
    /// Clearing once lets the next Update latch a fresh start point and duration from the release
    /// speed.
    /// </summary>
    public void EndDrag()
    {
        dragging = false;
        once = false;

        timeCurr = 0;
        timeToDist = 1f;
    }

    /// <summary>
    /// Always pauses bar tweens. When showing, it resets the bounce timer and, below a 1.5 aspect,
    /// slides the bar to local y 0. Passing false only pauses.
    /// </summary>
    public void ShowBar(bool showBar)
    {
        shortcutBar.DOPause();

        if (showBar)
        {
            timerForBounce = 0f;

            if (!(Camera.main.aspect >= 1.5))
            {
                shortcutBar.DOLocalMoveY(0f, duration);
            }
        }
    }

    /// <summary>
    /// Called every frame for the selected icon through ChangeShortcutsSprite. A newly selected
    /// icon is raised to 40 and scaled to 1.3 at once. After that, at most every five seconds and
    /// at most three times per selection, it plays a bounce of three shrinking hops.
    /// </summary>
    public void BounceIcon(int index)
    {
        if (animPreviosIndex != index)
        {
            animCount = 0;
            animPreviosIndex = index;
            timerForBounce = 0;

            shortcutsImage[animPreviosIndex].transform.DOScale(1.3f, 0.5f);
            shortcutsImage[animPreviosIndex].transform.DOLocalMoveY(40f, 0.5f);
        }
        // Returns while fewer than five whole seconds have passed since the timer was last reset.
        if (Mathf.Floor(timerForBounce % 60) < 5)
        {
            return;
        }
        else
        {
            timerForBounce = 0f;
            animIndex = -1;

            if (animIndex == index || animCount >= 3)
                return;

            // Only the first bounce of a selection is audible; later ones set both sources to zero
            // volume.
            animCount++;
            if (animCount > 1)
            {
                audioS.volume = 0f;
                audioSecond.volume = 0f;
            }
            else
            {
                audioS.volume = 1f;
                audioSecond.volume = 1f;
            }


            timerForBounce = 0f;

            animIndex = index;

            shortcutsImage[animIndex].DOPause();

            Sequence sequence_BounceIcon = DOTween.Sequence();
            // Three hops to 175, 155 and 100, each returning to 40, with 0.2 s per leg; audioS
            // plays at each peak.
            sequence_BounceIcon.Append(shortcutsImage[animIndex].transform.DOLocalMoveY(175f, 0.2f).OnComplete(() => audioS.Play()));
            sequence_BounceIcon.Append(shortcutsImage[animIndex].transform.DOLocalMoveY(40f, 0.2f));
            sequence_BounceIcon.Append(shortcutsImage[animIndex].transform.DOLocalMoveY(155f, 0.2f).OnComplete(() => audioS.Play()));
            sequence_BounceIcon.Append(shortcutsImage[animIndex].transform.DOLocalMoveY(40f, 0.2f));
            sequence_BounceIcon.Append(shortcutsImage[animIndex].transform.DOLocalMoveY(100f, 0.2f).OnComplete(() => audioS.Play()));
            sequence_BounceIcon.Append(shortcutsImage[animIndex].transform.DOLocalMoveY(40f, 0.2f));

            // When the avatar handler exists it also jumps, receiving the second source.
            if (StatsPathAvatarAnimationHandler.Instance != null)
            {
                StatsPathAvatarAnimationHandler.Instance.Jump(audioSecond);
            }

        }
    }

    /// <summary>
    /// Gives the selected icon its colour sprite and bounces it while the carousel is nearly still:
    /// intro done, not dragging and under 200 units per second. Every other icon returns to y 35,
    /// scale 1 and its black sprite. Both sprite arrays are indexed in parallel with
    /// shortcutsImage.
    /// </summary>
    private void ChangeShortcutsSprite(int index)
    {
        for (int i = 0; i < shortcutsImage.Length; i++)
        {
            if (i == index)
            {
                shortcutsImage[i].sprite = arrColors[i];

                if (introAnimDone == true && !dragging && scroll.velocity.x < 200 && scroll.velocity.x > -200)
                    BounceIcon(index);

            }
            else
            {
                shortcutsImage[i].transform.DOLocalMoveY(35f, 0.5f);
                shortcutsImage[i].transform.DOScale(1f, 0.5f);
                shortcutsImage[i].sprite = arrBlack[i];

            }
        }
    }

    /// <summary>
    /// Shortcut tap handler. It does nothing at tutorial step 2, or at steps 7 and 8 while
    /// isTutorialNotFinished is false and a tutorial canvas is active. Otherwise it locks input:
    /// horizontal scrolling off, stats bar and parent zone hidden, and every element
    /// non-interactable.
    /// </summary>
    public void ShortCutGoTo(int btID)
    {

        if (UserData.tutorialStepReady == 2)
            return;
       
        if(UserData.tutorialStepReady == 7 || UserData.tutorialStepReady == 8)
        {
            if (OfflineChecker._instance.isTutorialNotFinished == false)
            {
                if (Tutorial.instance.widthCanvas.gameObject.activeSelf || Tutorial.instance.heightCanvas.gameObject.activeSelf)
                    return;
            }
        }


        dragging = true;
        introAnimDone = false;

        scroll.horizontal = false;
        StatsBar.instance.HideStatsBar();

        ParentZone_Controller._instance.EnableParentZone(false);

        for (int i = 0; i < menuElements.Length; i++)
            this.menuElements[i].GetComponent<Button>().interactable = false;

        ShowBar(false);

        // A different element is reached with a durationLerp tween before travelling; tapping the
        // current one travels at once.
        if (previousID != btID)
        {
            previousID = btID;

            once = true;
            content.DOPause();
            // OnQuickTravel runs when the tween completes.
            content.DOLocalMoveX(-this.menuElements[btID].localPosition.x, durationLerp).OnComplete(() => OnQuickTravel(btID));
        } else
        {
            OnQuickTravel(btID);
        }
       
    }

    /// <summary>
    /// Clears the drag state and resets the easing the way EndDrag does, shows the title, then
    /// loads the scene for btID and stores it in Lobby.menuIndex. Ids outside 0 to 5 load nothing.
    /// </summary>
    private void OnQuickTravel(int btID)
    {
        dragging = false;
        once = false;

        timeCurr = 0;
        timeToDist = 1f;

        ShowTitle();
        switch (btID)
        {
            case 0:
                Lobby.instance.GoTo("PathMap");
                Lobby.menuIndex = 0;
                break;
            case 1:
                Lobby.instance.GoTo("VideoScene");
                Lobby.menuIndex = 1;
                break;
            case 2:
                Lobby.instance.GoTo("GamesScene");

                Lobby.menuIndex = 2;

                break;
            case 3:
                Lobby.instance.GoTo("SongScene");

                Lobby.menuIndex = 3;

                break;
            case 4:
                Lobby.instance.GoTo("DownloadScene");
                
                Lobby.menuIndex = 4;

                break;
            case 5:
                Lobby.instance.GoTo("CharacterZone");
                Lobby.menuIndex = 5;

                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Tweens content to an element in half of durationLerp without changing scene. dragging and
    /// once stay set so Update does not ease against the tween, and both are cleared when it
    /// finishes.
    /// </summary>
    public void AnimGoTo(int btID)
    {
        dragging = true;
        once = true;
        content.DOPause();
        content.DOLocalMoveX(-this.menuElements[btID].localPosition.x, durationLerp / 2).OnComplete(() => { dragging = false; once = false; ; });
    }
}
