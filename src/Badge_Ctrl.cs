/*
 * Drives a horizontally scrolling badge popup. BuildItemsPopUp counts how many badge thresholds
 * the child's crown total meets, fills the texts and avatar, turns off map panning, pinching and
 * raycasts, and plays the show trigger. CalculateDistance then unlocks the reached badges; when at
 * least one is reached, it enlarges the last one and sets goToLast, so Update glides the content
 * to that badge before handing over to snapping. After that, Update pulls the content toward
 * whichever element sits nearest the center marker unless a drag is in progress. CloseItemsPopup
 * restores input, plays hide, and later frees sprites that came from the bundle.
 */
using DG.Tweening;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;

public class Badge_Ctrl : MonoBehaviour
{
    public static Badge_Ctrl instance;
    
    [SerializeField] public ScrollRect scroll;
    [SerializeField] public RectTransform content;
    [SerializeField] public RectTransform center;
    [SerializeField] public RectTransform[] menuElements;
    [SerializeField] public Badge_Object[] badgeObj;
    /// <summary>
    /// Rest local positions, one per menu element; ResetBadges restores them and CalculateDistance
    /// tweens relative to them.
    /// </summary>
    [SerializeField] public Vector3[] menuElements_PosRef;
    [SerializeField] public RectTransform canvas;
    private float[] distance;
    private float[] distanceReposition;
    private bool isReady;
    /// <summary>
    /// Index of the element nearest the center marker, recomputed on every ready frame.
    /// </summary>
    private int minButtonNum;
    private bool dragging;
    /// <summary>
    /// Count of badges whose score threshold the crown count meets; indices below it are unlocked.
    /// </summary>
    private int opend;
    public bool isOpen;
    private Animator animator;

    public LeanSideCamera2D panScript;
    public LeanTouch pinchScript;
    public TouchRaycast raycastScript;
    
    public Text crowns_text;
    public Text name_text;
    public Text items_text;
    public Image avatar;

    public bool goToLast;
    private float lerpSpeed = 10f;
    private float offcetPlanet;
    
    private float startBagePos;
    private int previousMinButtonNum = -1;
    private bool spritesFromBundle;

    /// <summary>
    /// Searches the scene only while instance is null, so an instance that is already assigned is
    /// kept.
    /// </summary>
    public static void FindInstanceIfNeed()
    {
        if (instance == null)
            instance = FindObjectOfType<Badge_Ctrl>();
    }

    private void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void BuildItemsPopUp()
    {
        // Tutorial step
        if (UserData.tutorialStepReady == 6 && Tutorial.instance.isUnlockOpend == true)
            Tutorial.instance.HideStep10();

        UserReports.instance.SendClick_Open_ItemPopUp();
        content.anchoredPosition = new Vector2(2619.5f, 160f);

        ResetBadges();
        spritesFromBundle = GenericLoading._instance != null && GenericLoading._instance.badgesAssetBundle != null;

        for (int i = 0; i < badgeObj.Length; i++)
        {
            // Badge index i gets the bundle sprite named "level" plus i + 1, so index 0 loads
            // level1.
            var b = i + 1;
            // Update sprite manually from the asset bundle
            if (spritesFromBundle)
                badgeObj[i].badge_img.sprite =
                    GenericLoading._instance.badgesAssetBundle.LoadAsset<Sprite>("level" + b);
        }


        offcetPlanet = canvas.rect.width / 2f;
        startBagePos = menuElements[0].position.x / canvas.localScale.x;

        crowns_text.text = ChildData.crownsNo.ToString();
        name_text.text = ChildData.childName;

        opend = 0;
        for (int i = 0; i < menuElements.Length; i++)
        {
            badgeObj[i].SetCrowns(MainConfig.Instance.badgeScores[i].ToString());

            // Example: crownsNo 25 with scores 10, 20 and 30 gives opend 2, and the text reads
            // "2/3" followed by the localized word.
            if (ChildData.crownsNo >= MainConfig.Instance.badgeScores[i])
                opend++;
        }

        items_text.text = opend + "/" + menuElements.Length +
                          " " + TextsHolder._instance.GetTextForKey("pop_items", true);
        avatar.sprite = Resources.Load<Sprite>("Chars/Char" + ChildData.avatarId);

        if (panScript != null)
            panScript.getPan = false;
        if (pinchScript != null)
            pinchScript.enabled = false;
        if (raycastScript != null)
            raycastScript.playingVideo = true;

        // Must run after opend is counted, because it unlocks and positions badges by that count.
        CalculateDistance();

        animator.SetTrigger("show");

        isOpen = true;
    }


    public void CloseItemsPopup()
    {
        isReady = false;
        if (panScript != null)
            panScript.getPan = true;
        if (pinchScript != null)
            pinchScript.enabled = true;
        if (raycastScript != null)
            raycastScript.playingVideo = false;

        animator.SetTrigger("hide");
        isOpen = false;
        // Flips the items button's current interactable state instead of setting a fixed value.
        StatsBar.instance.itemsButton.interactable =
            !StatsBar.instance.itemsButton.interactable;
        // After one second, the sprites are destroyed only if the popup is still closed and they
        // came from the bundle; DestroyImmediate with true also destroys the asset itself.
        StartCoroutine(DeleteSprites());
    }

    private System.Collections.IEnumerator DeleteSprites()
    {
        yield return new WaitForSeconds(1f);
        if (!isOpen && spritesFromBundle)
        {
            for (int i = 0; i < badgeObj.Length; i++)
            {
                Debug.Log("destroying sprites");
                DestroyImmediate(badgeObj[i].badge_img.sprite, true);
            }
        }
    }

    private void CalculateDistance()
    {
        distanceReposition = new float[menuElements.Length];
        distance = new float[menuElements.Length];

        for (int i = 0; i < badgeObj.Length; i++)
        {
            if (i < opend)
            {
                badgeObj[i].UnlockBadge();
                menuElements[i].DOLocalMoveX(menuElements_PosRef[i].x, 0.5f);
            }
            else
            {
                badgeObj[i].LockBadge();
            }
        }

        // Example with opend 2: badge 1 is shown enlarged, badge 0 tweens to 70 units left of its
        // rest x, and badges 2 onward tween 70 units right. Horizontal scrolling stays locked
        // until LerpToBttn reaches the badge.
        if (opend - 1 >= 0)
        {
            badgeObj[opend - 1].ShowBadge();
            for (int i = 0; i < badgeObj.Length; i++)
            {
                if (i < opend - 1)
                    menuElements[i].DOLocalMoveX(menuElements_PosRef[i].x - 70f, 0.5f);
                else if (i > opend - 1) menuElements[i].DOLocalMoveX(menuElements_PosRef[i].x + 70f, 0.5f);
            }

            scroll.horizontal = false;
            goToLast = true;
        }
        else
        {
            // With no badge reached there is nothing to glide to, so snapping starts at once.
            isReady = true;
        }
    }


    private void ReCalculate()
    {
        for (int i = 0; i < menuElements.Length; i++)
        {
            distanceReposition[i] = center.position.x - menuElements[i].position.x;
            // The sign of the gap is kept in distanceReposition; distance holds its absolute size
            // times the canvas scale, for the nearest-element search.
            distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);
        }
    }

    private void Update()
    {
        if (isReady)
        {
            ReCalculate();

            // When distances tie, the highest index wins, because each later match overwrites
            // minButtonNum.
            for (int i = 0; i < menuElements.Length; i++)
                if (Mathf.Min(distance) == distance[i])
                    minButtonNum = i;


            if (!dragging)
                if (minButtonNum >= 0 && minButtonNum < menuElements.Length)
                    LerpToBttn(-menuElements[minButtonNum].localPosition.x - 180f);
        }
        else
        {
            // Only reached before isReady is set. goToLast is set only when opend is at least 1,
            // so opend - 1 is a valid index here.
            if (goToLast)
                LerpToBttn(-menuElements[opend - 1].localPosition.x - 180f);
        }
    }

    private void LerpToBttn(float position)
    {
        // t is deltaTime × 10. At 60 fps that is about 0.17, so each frame covers roughly a sixth
        // of the remaining gap and the motion eases out.
        float newX = Mathf.Lerp(content.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
        var newPosition = new Vector2(newX, content.anchoredPosition.y);
        content.anchoredPosition = newPosition;

        // During the initial glide, once the content is within 100 units of the target, horizontal
        // scrolling comes back and Update switches to nearest-element snapping.
        if (goToLast)
            if (Mathf.Abs(content.anchoredPosition.x - position) < 100f)
            {
                scroll.horizontal = true;
                goToLast = false;
                isReady = true;
            }
    }

    public void StartDrag()
    {
        // While dragging is true, Update stops pulling the content so the user's scroll is left
        // alone.
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }

    private void ResetBadges()
    {
        // menuElements and menuElements_PosRef are indexed by badgeObj's length, so they need at
        // least as many entries.
        for (int i = 0; i < badgeObj.Length; i++)
        {
            menuElements[i].localPosition = menuElements_PosRef[i];
            badgeObj[i].LockBadge();
            badgeObj[i].HideBadge();
        }
    }
}
