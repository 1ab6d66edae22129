/*
 * One item of the menu carousel. It captures its start layout in Awake, restores it each time it
 * is enabled, and exposes its position, image scale and parent offset for NavigationScrollHandler
 * to drive each frame. Awake also sets its localized label and picks the RTL or LTR font. OnPress
 * fades to the scene that matches Id and records that Id in Lobby.menuIndex.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NavigationScrollView : MonoBehaviour
{
    /// <summary>
    /// Ring neighbours, assigned by NavigationScrollHandler.OnEnable.
    /// </summary>
    [HideInInspector]
    public NavigationScrollView NextView;
    [HideInInspector]
    public NavigationScrollView PreviousView;
    [HideInInspector]
    public RectTransform Rect;

    public string IdForText;

    public Configs.FadeColors FadeColors;

    public Transform Parent;

    public Image Img;
    public Text Text;
    public Font RTL_FONT, LTR_FONT;
    public int Id;

    private Vector3 _startPos;
    private Vector3 _startScale;
    private Vector3 _parentPosition;

    private bool _wasAwake;

    private void Awake()
    {
        _startPos = transform.localPosition;
        _startScale = Scale;
        _parentPosition = Parent.localPosition;
        Rect = GetComponent<RectTransform>();
        Text.text = TextsHolder._instance.GetTextForKey(IdForText);

        if (TextsHolder._instance.RTL)
        {
            Text.font = RTL_FONT;
        }
        else
        {
            Text.font = LTR_FONT;
        }

        _wasAwake = true;
    }

    private void OnEnable()
    {
        ResetPoses();
    }

    private void ResetPoses()
    {
        // Nothing is restored until Awake has captured the start values.
        if (!_wasAwake) return;
        transform.localPosition = _startPos;
        Scale = _startScale;
        Parent.localPosition = _parentPosition;
    }

    public Vector3 Pos
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    /// <summary>
    /// Scale reaches only the image, so the handler scales the label separately.
    /// </summary>
    public Vector3 Scale
    {
        get {return Img.transform.localScale; }
        set { Img.transform.localScale = value; }
    }

    /// <summary>
    /// Moves the parent, which the handler uses for each item's offset toward center.
    /// </summary>
    public Vector3 PosOffset
    {
        set { Parent.localPosition = value; }
    }

    public void OnPress()
    {
        // The fade colour is chosen by the scene being left; an Id outside 0 to 5 loads nothing.
        var _color = FadeColors.GetColorBySceneName(SceneManager.GetActiveScene().name);
        switch (Id)
        {
            case 0:
                {
                    GenericLoading._instance.FadeAndLoad(null, _color, "PathMap");
                    Lobby.menuIndex = 0;
                }
                break;
            case 1:
                GenericLoading._instance.FadeAndLoad(null, _color, "VideoScene");
                Lobby.menuIndex = 1;

                break;
            case 2:
               GenericLoading._instance.FadeAndLoad(null, _color, "GamesScene");
                Lobby.menuIndex = 2; 

                break;
            case 3:
                GenericLoading._instance.FadeAndLoad(null, _color, "SongScene");
                Lobby.menuIndex = 3; 

                break;
            case 4:
                GenericLoading._instance.FadeAndLoad(null, _color, "DownloadScene");
                Lobby.menuIndex = 4; 

                break;
            case 5:
                GenericLoading._instance.FadeAndLoad(null, _color, "CharacterZone");
                Lobby.menuIndex = 5;

                break;
        }
    }
}
