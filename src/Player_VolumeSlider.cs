/*
 * Drives the global audio volume from a slider inside a video player's controls. The slider writes
 * AudioListener.volume and picks one of four icons. Opening or closing slides the icon, slider and
 * background with half-second tweens, and Update closes the control after 2 seconds without a
 * change. Each action also calls VideoPlayer.instance when it exists and PlayVideo.instance
 * otherwise, so one of the two must be present.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Player_VolumeSlider : MonoBehaviour
{
    public Slider volumeSlider;
    public Image volumeIcon;
    public Sprite noSoundSprite;
    public Sprite minSoundSprite;
    public Sprite middleSoundSprite;
    public Sprite maxSoundSprite;

    public float xPositionShow = 9.47f;
    public float xPositionHide = 11.62f;

    public RectTransform iconLeft_transform;
    public RectTransform slider_transform;
    public RectTransform bg_transform;

    private bool isOpend = false;
    private float timeTillClose = 0;

    void OnEnable()
    {
        // Syncing on enable keeps the slider matching a volume changed while this was hidden.
        volumeSlider.value = AudioListener.volume;
    }

    public void OnSliderValueChanged()
    {
        AudioListener.volume = volumeSlider.value;

        // The tiers are 0 for mute, up to 0.3 for minimum, up to 0.6 for middle and up to 1 for
        // maximum, so 0.45 shows the middle icon.
        if (volumeSlider.value == 0f)
        {
            volumeIcon.sprite = noSoundSprite;
        }
        else if (volumeSlider.value > 0f && volumeSlider.value <= 0.3f)
        {
            volumeIcon.sprite = minSoundSprite;
        }
        else if (volumeSlider.value > 0.3f && volumeSlider.value <= 0.6f)
        {
            volumeIcon.sprite = middleSoundSprite;
        }
        else if (volumeSlider.value > 0.6f && volumeSlider.value <= 1f)
        {
            volumeIcon.sprite = maxSoundSprite;
        }

        // Resetting the timer keeps the slider open while the user drags it.
        timeTillClose = 0;

        if (VideoPlayer.instance)
        {
            VideoPlayer.instance.DisableHidingCtrls();
        }
        else
        {
            PlayVideo.instance.DisableHidingCtrls();
        }
    }

    public void ShowSlider(bool show)
    {
        if (VideoPlayer.instance)
        {
            VideoPlayer.instance.HideCtrls();
        }
        else
        {
            PlayVideo.instance.HideCtrls();
        }

        if (show)
        {
            isOpend = true;
            Show_Ctrl();
        }
        else
        {
            isOpend = false;
            Hide_Ctrl();
        }
    }

    public void Show_Ctrl()
    {
        // Pausing running tweens first stops a half-finished close from fighting the open.
        iconLeft_transform.DOPause();
        slider_transform.DOPause();
        bg_transform.DOPause();

        iconLeft_transform.DOLocalMoveX(-125, 0.5f);
        slider_transform.DOLocalMoveX(55, 0.5f);
        bg_transform.DOLocalMoveX(xPositionShow, 0.5f);
        bg_transform.DOSizeDelta(new Vector2(515, 128), 0.5f);

        volumeSlider.interactable = true;
    }

    public void Hide_Ctrl()
    {
        iconLeft_transform.DOPause();
        slider_transform.DOPause();
        bg_transform.DOPause();

        iconLeft_transform.DOLocalMoveX(250, 0.5f);
        slider_transform.DOLocalMoveX(430, 0.5f);
        bg_transform.DOLocalMoveX(xPositionHide, 0.5f);
        bg_transform.DOSizeDelta(new Vector2(157.5f, 128), 0.5f);

        volumeSlider.interactable = false;
    }

    public void OpenSlider()
    {
        timeTillClose = 0;

        isOpend = !isOpend;
        ShowSlider(isOpend);
    }

    public void MuteSound()
    {
        // Only the slider is zeroed here; AudioListener.volume is written in OnSliderValueChanged.
        volumeSlider.value = 0;
        timeTillClose = 0;

        if (VideoPlayer.instance)
        {
            VideoPlayer.instance.HideCtrls();
        }
        else
        {
            PlayVideo.instance.HideCtrls();
        }
    }

    void Update()
    {
        if (isOpend)
        {
            timeTillClose += Time.deltaTime;

            // Staying open for more than 2 seconds without a slider change or toggle closes the
            // control.
            if (timeTillClose > 2)
            {
                ShowSlider(false);
                timeTillClose = 0;
            }
        }
    }

}
