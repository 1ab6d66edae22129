/*
 * Shows a single badge in one of two lock looks: the status sprite plus either an opaque badge
 * image or a faded one. A separate highlighted state raises and enlarges the badge, lifts the
 * crown and number labels, and starts eight looping line animations. ShowBadge enters the
 * highlighted state and HideBadge leaves it. HideBadge pauses the loops and puts each line back at
 * the point where its loop cycle ends. Badge_Ctrl sets crowns, lock state and highlight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Badge_Object : MonoBehaviour
{
    public Image badge_img;
    public Transform badge;
    public Image status;
    public Transform crowns;
    public Transform number;
    /// <summary>
    /// Needs at least eight entries, since PlayLinesAnim and StopLinesAnim address indices 0
    /// through 7.
    /// </summary>
    public Image[] lines;

    public Sprite unlock_img;public Sprite lock_img;

    /// <summary>
    /// Every tween here uses this half-second length.
    /// </summary>
    private float duration = 0.5f;

    private Sequence line1_seq;
    private Sequence line2_seq;
    private Sequence line3_seq;
    private Sequence line4_seq;
    private Sequence line5_seq;
    private Sequence line6_seq;
    private Sequence line7_seq;
    private Sequence line8_seq;
    private bool isOn;


    public void SetCrowns(string _crowns)
    {
        // The crowns transform must carry a Text component; it is looked up on every call.
        crowns.GetComponent<Text>().text = _crowns;
    }

    public void UnlockBadge()
    {
        status.sprite = unlock_img;
        badge_img.color = Color.white;
        isOn = true;
    }

    public void LockBadge()
    {
        
        status.sprite = lock_img;
        // Alpha 135 of 255 is about 53% opacity, so locked badges look faded while keeping their
        // colors.
        badge_img.color = new Color32(255, 255, 255, 135);
        isOn = false;
        
    }


    public void ShowBadge()
    {
        // Each tween starts from the transform's current value, so a hide issued mid-show blends
        // back from wherever the badge is.
        badge.DOLocalMoveY(-25f, duration);
        badge.DOScale(1.85f, duration);
        crowns.DOLocalMoveY(444f, duration);
        number.DOLocalMoveY(533f, duration);

        // Lines become fully opaque before their loops start; HideBadge sets their alpha to zero.
        for (int i = 0; i < lines.Length; i++)
            lines[i].color = Color.white;
        PlayLinesAnim();
    }

    public void HideBadge()
    {
        badge.DOLocalMoveY(0f, duration);
        badge.DOScale(1f, duration);
        crowns.DOLocalMoveY(324.6f, duration);
        number.DOLocalMoveY(414f, duration);

        for (int i = 0; i < lines.Length; i++)
            lines[i].color = new Color(1, 1, 1, 0);
        StopLinesAnim();
    }


    public void PlayLinesAnim()
    {
        line1_seq = DOTween.Sequence();
        // Each sequence moves its line out to one point and back, 0.5 s per leg, for a 1 s cycle.
        // SetLoops(-1) repeats it with no end.
        line1_seq.Append(lines[0].rectTransform.DOLocalMove(new Vector3(311f, 430f, 0), duration));
        line1_seq.Append(lines[0].rectTransform.DOLocalMove(new Vector3(289.3f, 398.4f, 0), duration));
        line1_seq.SetLoops(-1);

        line2_seq = DOTween.Sequence();
        line2_seq.Append(lines[1].rectTransform.DOLocalMove(new Vector3(184, 487, 0), duration));
        line2_seq.Append(lines[1].rectTransform.DOLocalMove(new Vector3(173f, 455.6f, 0), duration));
        line2_seq.SetLoops(-1);

        line3_seq = DOTween.Sequence();
        line3_seq.Append(lines[2].rectTransform.DOLocalMove(new Vector3(-186, 487, 0), duration));
        line3_seq.Append(lines[2].rectTransform.DOLocalMove(new Vector3(-172.4f, 448f, 0), duration));
        line3_seq.SetLoops(-1);

        line4_seq = DOTween.Sequence();
        line4_seq.Append(lines[3].rectTransform.DOLocalMove(new Vector3(-315f, 430f, 0), duration));
        line4_seq.Append(lines[3].rectTransform.DOLocalMove(new Vector3(-287.8f, 391.9f, 0), duration));
        line4_seq.SetLoops(-1);

        line5_seq = DOTween.Sequence();
        line5_seq.Append(lines[4].rectTransform.DOLocalMove(new Vector3(-305f, -338f, 0), duration));
        line5_seq.Append(lines[4].rectTransform.DOLocalMove(new Vector3(-288.2f, -314.2f, 0), duration));
        line5_seq.SetLoops(-1);

        line6_seq = DOTween.Sequence();
        line6_seq.Append(lines[5].rectTransform.DOLocalMove(new Vector3(-184f, -404f, 0), duration));
        line6_seq.Append(lines[5].rectTransform.DOLocalMove(new Vector3(-171.7f, -370.1f, 0), duration));
        line6_seq.SetLoops(-1);

        line7_seq = DOTween.Sequence();
        line7_seq.Append(lines[6].rectTransform.DOLocalMove(new Vector3(187f, -404f, 0), duration));
        line7_seq.Append(lines[6].rectTransform.DOLocalMove(new Vector3(171.9f, -362.3f, 0), duration));
        line7_seq.SetLoops(-1);

        line8_seq = DOTween.Sequence();
        line8_seq.Append(lines[7].rectTransform.DOLocalMove(new Vector3(309f, -338f, 0), duration));
        line8_seq.Append(lines[7].rectTransform.DOLocalMove(new Vector3(289f, -306.9f, 0), duration));
        line8_seq.SetLoops(-1);
    }

    public void StopLinesAnim()
    {
        // Pausing keeps the sequences but freezes them partway, so the positions assigned below
        // override wherever each line stopped.
        line1_seq.Pause();
        line2_seq.Pause();
        line3_seq.Pause();
        line4_seq.Pause();
        line5_seq.Pause();
        line6_seq.Pause();
        line7_seq.Pause();
        line8_seq.Pause();

        // Each rest position equals the second target of that line's sequence, so a stopped line
        // sits where its cycle ends.
        lines[0].rectTransform.localPosition = new Vector3(289.3f, 398.4f, 0);
        lines[1].rectTransform.localPosition = new Vector3(173f, 455.6f, 0);
        lines[2].rectTransform.localPosition = new Vector3(-172.4f, 448f, 0);
        lines[3].rectTransform.localPosition = new Vector3(-287.8f, 391.9f, 0);
        lines[4].rectTransform.localPosition = new Vector3(-288.2f, -314.2f, 0);
        lines[5].rectTransform.localPosition = new Vector3(-171.7f, -370.1f, 0);
        lines[6].rectTransform.localPosition = new Vector3(171.9f, -362.3f, 0);
        lines[7].rectTransform.localPosition = new Vector3(289, -306.9f, 0);
    }
}
