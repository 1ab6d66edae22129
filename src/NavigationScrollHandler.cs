/*
 * Animates a looping horizontal menu carousel. OnEnable links the items into a ring through
 * NextView and PreviousView, grows them with an elastic tween of RuntimeScaleCoef and, after 0.1
 * seconds, measures spacing and jumps the content to the item for the active scene. From then on,
 * each frame scales and shifts the items by their distance from center and moves an end item to
 * the other end once it drifts too far. When no press is held, it also eases the content toward
 * the closest item. _currentMaxLeft and _currentMaxRight track the ends of the ring as laid out on
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NavigationScrollHandler : MonoBehaviour
{
    public ScrollRect ScrollRect;

    public List<NavigationScrollView> navigationScrollViews;
    public float StartOffset = 1.2f;
    public float ScaleCoef = 0.12f;
    public float MinScale = 0.33f;

    public float TextOffset = 300;
    public float TextPowerToScale = 100;
    public float TextScaleFactorOverDistance = 1.2f;

    public float PowerOffset = 4;
    public float StartPowerOffset = 1;

    public float OffsetPowerYAfterThreshholdForText = 2;
    public float OffsetPowerYAfterThreshholdForTextMax = 1000;

    public float OffsetStartPowerX = 1;
    public float OffsetTextY = 1;
    public float OffsetPowerX = 3;

    public float MinTextY = -20;

    public float PowerTextScale = 1;

    /// <summary>
    /// Current leftmost and rightmost items on screen; the two recycling moves update them through
    /// the ring links.
    /// </summary>
    private NavigationScrollView _currentMaxLeft;
    private NavigationScrollView _currentMaxRight;

    public RectTransform center;

    public float _distance;

    private float _maxDistanceLeft;
    private float _maxDisntanceRight;

    /// <summary>
    /// Overall size multiplier, tweened between 0 and 1 by OnEnable and OnClose and applied to
    /// every item's scale.
    /// </summary>
    private float RuntimeScaleCoef;

    private Tweener _tweener;

    private bool _canUpdate;

    private void OnEnable()
    {
        if (_tweener != null) _tweener.Kill();
        RuntimeScaleCoef = 0;
        _tweener = DOTween.To(() => RuntimeScaleCoef, x => RuntimeScaleCoef = x, 1, 1).SetEase(Ease.OutElastic);

        for (int i = 0; i < navigationScrollViews.Count; i++)
        {
            navigationScrollViews[i].Scale = Vector3.zero;
        }
        ScrollRect.content.anchoredPosition = Vector2.zero;
        _currentMaxLeft = navigationScrollViews[0];
        _currentMaxRight = navigationScrollViews[navigationScrollViews.Count - 1];

        // Inner items link to their neighbours and the ends are joined below, so the list needs at
        // least two items.
        for (int i = 1; i < navigationScrollViews.Count -1; i++)
        {
            navigationScrollViews[i].NextView = navigationScrollViews[i + 1];
            navigationScrollViews[i].PreviousView = navigationScrollViews[i - 1];
        }

        navigationScrollViews[0].PreviousView = navigationScrollViews[navigationScrollViews.Count - 1];
        navigationScrollViews[0].NextView = navigationScrollViews[1];

        navigationScrollViews[navigationScrollViews.Count -1].NextView = navigationScrollViews[0];
        navigationScrollViews[navigationScrollViews.Count - 1].PreviousView =
            navigationScrollViews[navigationScrollViews.Count -2];

        _canUpdate = false;

        // Start runs again in the callback because Unity calls it only once, so spacing is
        // measured anew on each enable after the content is reset.
        StartCoroutine(WaitRoutine(0.1f, () =>
        {
            _canUpdate = true;
            Start();
            MoveToCurrentScene();
        }));
    }

    private void MoveToCurrentScene()
    {
        var current = GetCurrent();
        var pos = GetSnapToPositionToBringChildIntoView(ScrollRect, current.Rect);
        pos.y = ScrollRect.content.localPosition.y;
        ScrollRect.content.localPosition = pos;
        
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void Start()
    {
        // Spacing between the first two items, used to place a recycled item one step beyond the
        // opposite end; the Count - 3 index below needs at least three items.
        _distance =  Mathf.Abs(navigationScrollViews[0].Pos.x - navigationScrollViews[1].Pos.x);

        _maxDistanceLeft = Mathf.Abs(navigationScrollViews[1].Pos.x - center.position.x);
        _maxDisntanceRight = Mathf.Abs(navigationScrollViews[navigationScrollViews.Count - 3].Pos.x - center.position.x);
    }

    public void OnClose()
    {
        if (_tweener != null) _tweener.Kill();
        RuntimeScaleCoef = 1;
        _tweener = DOTween.To(() => RuntimeScaleCoef, x => RuntimeScaleCoef = x, 0, 0.6f).SetEase(Ease.InElastic);
    }

    IEnumerator WaitRoutine(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        callBack.Invoke();
    }

    private void MoveOneFromRightToLeft()
    {
        // The rightmost item jumps one spacing to the left of the leftmost and becomes the new
        // leftmost; its PreviousView becomes the new rightmost.
        _currentMaxRight.Pos = _currentMaxLeft.Pos + Vector3.left * _distance;

        _currentMaxLeft = _currentMaxRight;
        _currentMaxRight = _currentMaxLeft.PreviousView;
    }

    public void MoveOneFromLeftToRight()
    {
        _currentMaxLeft.Pos = _currentMaxRight.Pos + Vector3.right * _distance;

        _currentMaxRight = _currentMaxLeft;
        _currentMaxLeft = _currentMaxLeft.NextView;
    }

    public void OnUpdateScrollRect(Vector2 value)
    {
      
    }

    private void Update()
    {
        if (!_canUpdate) return;

        UpdateTransforms();
        CheckForDistance();
        
        // While the primary mouse button is held the content follows the drag alone; on release it
        // is pulled toward the closest item.
        if (!Input.GetMouseButton(0)) AuToScrollToClosest();
    }

    private void AuToScrollToClosest()
    {
        var nav = GetClosest();
        var pos = GetSnapToPositionToBringChildIntoView(ScrollRect, nav.Rect);
        var posOld = ScrollRect.content.localPosition;

        pos.y = posOld.y;
        // Moves a share of the remaining gap each frame, 10 times deltaTime, about one sixth at 60
        // frames per second, so it eases in rather than snapping.
        ScrollRect.content.localPosition = Vector3.Lerp(posOld, pos, Time.deltaTime * 10);
    }

    private NavigationScrollView GetCurrent()
    {
        var sceneName = SceneManager.GetActiveScene().name;
        // Unlisted scenes map to item 0; these indices need at least six items.
        if (sceneName == "DownloadScene") return navigationScrollViews[4];
        if (sceneName == "GamesScene") return navigationScrollViews[2];
        if (sceneName == "CharacterZone") return navigationScrollViews[5];
        if (sceneName == "SongScene") return navigationScrollViews[3];
        if (sceneName == "VideoScene") return navigationScrollViews[1];
        return navigationScrollViews[0];
    }

    private NavigationScrollView GetClosest()
    {
        float distance = float.MaxValue;
        NavigationScrollView nav = null;

        for (int i = 0; i < navigationScrollViews.Count; i++)
        {
            float dis = Vector3.Distance(navigationScrollViews[i].Pos,center.position);

            if (dis < distance)
            {
               nav = navigationScrollViews[i];
               distance = dis;
            }
        }

        return nav;
    }

    private void UpdateTransforms()
    {
        for (int i = 0; i < navigationScrollViews.Count; i++)
        {
            float distance = Vector3.Distance(navigationScrollViews[i].Pos,center.transform.position);

            // Scale falls linearly with distance: with StartOffset 1.2, ScaleCoef 0.12 and
            // distance 5 it is 1.2 - 0.6 = 0.6 times RuntimeScaleCoef. At distance 8 it would be
            // 0.24, below MinScale 0.33, so it is clamped to 0.33 times RuntimeScaleCoef.
            Vector3 newScale = Vector3.one * (RuntimeScaleCoef * (StartOffset - distance * ScaleCoef));
            Vector3 scaleOld = newScale;
            // Text grows relative to the image as items shrink: for scale 0.6 the lerp factor is
            // 0.2, giving 0.624, and text never goes below 0.6.
            Vector3 newTextScale = Vector3.Lerp(newScale, newScale * TextScaleFactorOverDistance, 0.8f - newScale.x);

            newTextScale *= PowerTextScale;
            
            if(newTextScale.x < 0.6f) newTextScale = Vector3.one * 0.6f; 
            if(newScale.x < MinScale) newScale = Vector3.one * (MinScale * RuntimeScaleCoef);

            navigationScrollViews[i].Scale = newScale;

            // Shifts each item toward center by how much it has shrunk. For scale 0.6 right of
            // center with the defaults, (1 - 0.6) * -1 * 4 = -1.6, and the lerp at 0.6 toward
            // three times that gives -3.52. scaleOld is the unclamped scale.
            Vector3 posNew = Vector3.right * ((StartPowerOffset - scaleOld.x) * Mathf.Sign(center.transform.position.x- navigationScrollViews[i].Pos.x)) * PowerOffset;
            posNew = Vector3.Lerp(posNew, posNew * OffsetPowerX, OffsetStartPowerX * scaleOld.x);
            navigationScrollViews[i].PosOffset = posNew;

            navigationScrollViews[i].Text.transform.localScale = newTextScale;

            // Pushes the label further down as the item shrinks: at scale 0.6, Lerp(0, 1000, 0.8)
            // = 800 and 300 - 60 = 240, so the label sits 1040 below the image, then OffsetTextY
            // is added.
            float powerOffsetY = Mathf.Lerp(0, OffsetPowerYAfterThreshholdForTextMax, (1 - scaleOld.x) * OffsetPowerYAfterThreshholdForText);

            float textYOffset = TextOffset - scaleOld.y * TextPowerToScale;

            if(textYOffset < MinTextY) textYOffset = MinTextY;

            Vector3 textPosOld = navigationScrollViews[i].Img.transform.localPosition + Vector3.down * (textYOffset + powerOffsetY);
            textPosOld.y += OffsetTextY;
            navigationScrollViews[i].Text.transform.localPosition = textPosOld;
        }
    }

    private void CheckForDistance()
    {
        // At most one end item moves per frame, with the left check first; both thresholds carry
        // an extra 9 world units.
        if (center.position.x - _currentMaxLeft.Pos.x > _maxDistanceLeft + 9)
        {
            MoveOneFromLeftToRight();
            return;
        }

        if (_currentMaxRight.Pos.x - center.position.x > _maxDisntanceRight + 9)
        {
            MoveOneFromRightToLeft();
        }
    }

    public static Vector2 GetSnapToPositionToBringChildIntoView(ScrollRect instance, RectTransform child)
    {
        // Canvases are updated first so layout positions are current. The result is the negated
        // sum of the viewport and child local positions, so viewport (0,0) and child (400,-50)
        // give (-400,50); callers keep the content's own y.
        Canvas.ForceUpdateCanvases();
        var viewportLocalPosition = instance.viewport.localPosition;
        var childLocalPosition = child.localPosition;
        var result = new Vector2(
            0 - (viewportLocalPosition.x + childLocalPosition.x),
            0 - (viewportLocalPosition.y + childLocalPosition.y)
        );
        return result;
    }
}
