/*
 * Provides a volume control that survives scene loads and is shown only in the Lobby and PathMap
 * scenes. The slider sets AudioListener.volume, picks one of four icons and passes the volume to
 * PlayVideo.instance when it exists. Opening the control slides its parts out with half-second
 * tweens and enables a blocking layer, and Update closes it again after 2 seconds without a slider
 * change.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VolumeControl : MonoBehaviour
{
    public Slider volumeSlider;
    public Image volumeIcon;
    public Sprite noSoundSprite;
    public Sprite minSoundSprite;
    public Sprite middleSoundSprite;
    public Sprite maxSoundSprite;

    public RectTransform iconLeft_transform;
    public RectTransform slider_transform;
    public RectTransform bg_transform;

    public GameObject holder;

    public GameObject block_layer;

    public RectTransform anchor;

    /// <summary>
    /// Scenes in which the holder is shown; every other loaded scene hides it.
    /// </summary>
    string[] scenes = new string[] { "Lobby", "PathMap" };

    bool isOpend = false;
    float timeTillClose = 0;

    void Awake()
    {
        // Because the object outlives scene loads, visibility for each new scene is set by
        // OnLevelFinishedLoading.
        DontDestroyOnLoad(this.gameObject);
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        volumeSlider.value = AudioListener.volume;

    }

    void OnDisable()
    {
        // sceneLoaded is a static event, so the handler is removed here; otherwise it would still
        // be called after this object is disabled or destroyed.
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;

    }


    public void ShowVolume()
    {
        anchor.DOLocalMoveY(-768, 0.3f);
    }


    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        for (int i = 0; i < scenes.Length; i++)
        {
            if (scene.name == scenes[i])
            {
                // The slider is re-synced because the volume may have changed while the control
                // was hidden.
                volumeSlider.value = AudioListener.volume;

                holder.SetActive(true);

                return;
            }
        }

        holder.SetActive(false);
    }


    public void OnSliderValueChanged()
    {
        AudioListener.volume = volumeSlider.value;

        // The tiers are 0 for mute, up to 0.3 for minimum, up to 0.6 for middle and up to 1 for
        // maximum, so 0.2 shows the minimum icon.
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

        timeTillClose = 0;

        // video sound volume
        if(PlayVideo.instance)
        {
            PlayVideo.instance.Set_fVolume(AudioListener.volume);
        }
    }

    public void ShowSlider(bool show)
    {
        if (show)
        {
            isOpend = true;
            // The blocking layer is active exactly while the control is open.
            block_layer.SetActive(true);
            Show_Ctrl();
        }
        else
        {
            isOpend = false;
            block_layer.SetActive(false);
            Hide_Ctrl();
        }
    }

    public void Show_Ctrl()
    {
        // Pausing running tweens before starting new ones keeps an unfinished close from fighting
        // the open.
        iconLeft_transform.DOPause();
        slider_transform.DOPause();
        bg_transform.DOPause();

        iconLeft_transform.DOLocalMoveX(-132, 0.5f);
        slider_transform.DOLocalMoveX(45, 0.5f);
        bg_transform.DOLocalMoveX(-279.4f, 0.5f);
        bg_transform.DOSizeDelta(new Vector2(645.5f, 128), 0.5f);

        volumeSlider.interactable = true;
    }

    public void Hide_Ctrl()
    {
        iconLeft_transform.DOPause();
        slider_transform.DOPause();
        bg_transform.DOPause();

        iconLeft_transform.DOLocalMoveX(300, 0.5f);
        slider_transform.DOLocalMoveX(470, 0.5f);
        bg_transform.DOLocalMoveX(-85.2f, 0.5f);
        bg_transform.DOSizeDelta(new Vector2(160, 128), 0.5f);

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
        // Only the slider is zeroed here; AudioListener.volume changes only in
        // OnSliderValueChanged.
        volumeSlider.value = 0;
        timeTillClose = 0;
    }

    void Update()
    {
        if(isOpend)
        {
            timeTillClose += Time.deltaTime;

            // Staying open for more than 2 seconds without a change or toggle closes the control.
            if(timeTillClose > 2)
            {
                ShowSlider(false);
                timeTillClose = 0;
            }
        }
    }

}
