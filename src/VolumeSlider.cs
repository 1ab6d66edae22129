/*
 * Sets an AVPro media player's volume from a slider, at Awake and on each change, without touching
 * the global listener volume, and picks one of four icons for the level.
 */
using UnityEngine;
using UnityEngine.UI;

using RenderHeads.Media.AVProVideo;

public class VolumeSlider : MonoBehaviour
{
    public Slider volumeSlider;
    public Image volumeIcon;
    public Sprite noSoundSprite;
    public Sprite minSoundSprite;
    public Sprite middleSoundSprite;
    public Sprite maxSoundSprite;

    public MediaPlayer mediaPlayer;

    void Awake()
    {
        mediaPlayer.Control.SetVolume(volumeSlider.value);
    }

    public void OnSliderValueChanged()
    {
        mediaPlayer.Control.SetVolume(volumeSlider.value);

        if (volumeSlider.value == 0f)
        {
            volumeIcon.sprite = noSoundSprite;
        }
        // The checks are separate ifs with disjoint ranges: above 0 to 0.5 for minimum, up to 0.75
        // for middle and up to 1 for maximum, so 0.6 shows the middle icon.
        if (volumeSlider.value <= 0.5 && volumeSlider.value > 0f)
        {
            volumeIcon.sprite = minSoundSprite;
        }
        if (volumeSlider.value <= 0.75 && volumeSlider.value > 0.5)
        {
            volumeIcon.sprite = middleSoundSprite;
        }
        if (volumeSlider.value <= 1f && volumeSlider.value > 0.75)
        {
            volumeIcon.sprite = maxSoundSprite;
        }
    }
}
