/*
 * Runs a horizontal carousel for choosing which child plays. On enable it posts a "list" request
 * for the parent's children, caches the JSON in UserData.childsArr and spawns a create-new entry
 * at index 0 followed by one entry per child. Update then measures each entry's distance to the
 * centre, scales the entries and eases content toward the nearest one. Tapping an entry tweens it
 * to the centre, and SwitchChildButton then either loads that child into ChildData or opens the
 * parent zone. menuElements and childsElements are parallel arrays that rely on an index offset of
 * one against the parsed children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SpawnAndControll : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this to the most recently awakened instance.
    /// </summary>
    public static SpawnAndControll S;

    public GameObject childPrefab;
    public GameObject createNew;
    public ScrollRect scroll;
    public RectTransform content;
    public RectTransform center;
    /// <summary>
    /// Index 0 is the create-new entry and index i &gt; 0 is child i-1 of the parsed JSON.
    /// SwitchChildButton depends on this offset.
    /// </summary>
    public RectTransform[] menuElements;
    public ChildElement[] childsElements;
    RectTransform canvas;

    /// <summary>
    /// This holds signed world-space x offsets from the centre. distance holds the absolute value
    /// scaled by the canvas scale, which is used to find the nearest entry.
    /// </summary>
    private float[] distance;
    private float[] distanceReposition;
    /// <summary>
    /// Update does nothing until CalculateDistance has sized the arrays for the current set of
    /// entries.
    /// </summary>
    private bool isReady;

    private int minButtonNum;
    /// <summary>
    /// It starts at 0, so an initial nearest index of 0 does not count as a change in SetButton and
    /// plays no punch.
    /// </summary>
    private int previousMinButtonNum;
    /// <summary>
    /// This is used as Time.deltaTime * lerpSpeed, so at 60 fps each frame closes about 10/60,
    /// roughly a sixth, of the remaining gap.
    /// </summary>
    private float lerpSpeed = 10;
    private bool dragging;

    /// <summary>
    /// This is the width of the first entry, used as the unit for the scale effect in
    /// SetVisualEffects.
    /// </summary>
    private float elementsWidth;

    [Space]
    public RectTransform bt_rect;

    /// <summary>
    /// While this is true and there are at least two entries, Update steers toward index 1, the
    /// first child, rather than the nearest entry. LerpToBttn clears it once content is within 50
    /// units.
    /// </summary>
    private bool isStart = true;

    public Text whoWillPlay_text;

    /// <summary>
    /// This is true while AnimBtToCenter's tween runs. It suppresses snapping, but distances and
    /// the nearest index are still recomputed each frame.
    /// </summary>
    private bool isAnim;

    /// <summary>
    /// This is invoked only when the selected child id actually changes and a PathMapLogic is
    /// present.
    /// </summary>
    public System.Action onChildChanged;

    void Awake()
    {
        if (S != null)
        {
            Destroy(this);
        }

        S = this;
    }

    /// <summary>
    /// Aspect 2.0 to 2.2 shrinks the panel and button to 0.85. Above 2.2 the button is scaled to
    /// 0.8 and moved down. isReady is cleared before the old entries are destroyed, so Update skips
    /// the arrays until the fetch rebuilds them.
    /// </summary>
    void OnEnable()
    {
        StatsBar.instance.HideStatsBar();
        
        
        
        if (Camera.main != null)
        {
            if (Camera.main.aspect >= 2f && Camera.main.aspect <= 2.2f)
            {
                gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.85f, 0.85f, 0.85f);
                bt_rect.localScale = new Vector3(0.85f, 0.85f, 0.85f);
            }
            if (Camera.main.aspect > 2.2f)
            {
                bt_rect.localScale = Vector3.one * 0.8f;
                bt_rect.anchoredPosition = new Vector2(0, -55f);

            }
        }
        else
        {
            Debug.LogWarning("Not found camera");
        }

        isReady = false;

        var bt1 = bt_rect.GetComponent<Button>();


        if (bt1 != null)
            bt1.interactable = true;
        
        
        
        ClearChilds();

        StartCoroutine(GetChildsInfo());
        
        
    }

    /// <summary>
    /// Invokes callBack once after delay seconds of scaled time.
    /// </summary>
    IEnumerator WaitRoutine(float delay, System.Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack();
    }

    /// <summary>
    /// Stops a pending GetChildsInfo so it cannot spawn entries after the panel is disabled, then
    /// destroys the current entries.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();

        ClearChilds();
    }

    /// <summary>
    /// Destroys the entry objects and empties menuElements. childsElements is replaced by the next
    /// spawn.
    /// </summary>
    void ClearChilds()
    {
        foreach (RectTransform rt in menuElements)
        {
            Destroy(rt.gameObject);
        }

        menuElements = new RectTransform[0];
    }

    /// <summary>
    /// This is the fallback layout with only the create-new entry at index 0. CalculateDistance
    /// still needs that one element to read its width.
    /// </summary>
    void SpawnCreateNewChild()
    {
        menuElements = new RectTransform[1];
        childsElements = new ChildElement[1];

        GameObject createNew_obj = Instantiate(createNew, content);
        // Forces local z to 0 and scale to one so the spawned item sits flat in content whatever
        // the prefab's stored transform holds.
        createNew_obj.transform.localPosition = new Vector3(createNew_obj.transform.localPosition.x, createNew_obj.transform.localPosition.y, 0);
        createNew_obj.transform.localScale = Vector3.one;

        menuElements[0] = createNew_obj.GetComponent<RectTransform>();
        childsElements[0] = createNew_obj.GetComponent<ChildElement>();
        childsElements[0].BuildCreateNewChild(this, 0);

        CalculateDistance();

    }

    /// <summary>
    /// Posts method=list and parent_id to serverURL + createChild, adding the two header pairs from
    /// ServerData, and yields until the response arrives.
    /// </summary>
    IEnumerator GetChildsInfo()
    {
        WWWForm _form = new WWWForm();

        _form.AddField("method", "list");
        _form.AddField("parent_id", UserData.userId);


        Dictionary<string, string> headers = _form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = _form.data;


        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);
        yield return www;

        // On a transport error or an empty body, it triggers the connection check and shows only
        // the create-new entry.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[SpawnAndControll] getAllChilds error");
            CheckConnection.instance.CheckInternetConnection();
            SpawnCreateNewChild();
        }
        else
        {
            var obj = JsonUtility.FromJson<GetAllChilds>(www.text);

            // If the server reports failure or zero children, only the create-new entry is shown.
            // A "user blocked" message additionally raises a popup.
            if (!obj.success || obj.count <= 0)
            {
                if(obj.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }

                Debug.Log("not success");
                SpawnCreateNewChild();
            }
            else
            {
                Debug.Log("success");
                // The raw JSON is cached because SpawnChilds and SwitchChildButton both re-parse
                // UserData.childsArr rather than a stored object.
                UserData.childsArr = www.text;
                SpawnChilds();
            }
        }

    }


    /// <summary>
    /// Builds childs.Length + 1 entries. For example, 3 children give 4 entries: index 0 is
    /// create-new, and indices 1 to 3 get child i-1's name and the sprite "Chars/Char" + avatar_id.
    /// The child whose id equals ChildData.childId is labelled "now playing" and the others "tap to
    /// switch".
    /// </summary>
    public void SpawnChilds()
    {
        var jsonParse = JsonUtility.FromJson<GetAllChilds>(UserData.childsArr);


        menuElements = new RectTransform[jsonParse.childs.Length + 1];
        childsElements = new ChildElement[jsonParse.childs.Length + 1];

        GameObject createNew_obj_1 = Instantiate(createNew, content);
        createNew_obj_1.transform.localPosition = new Vector3(createNew_obj_1.transform.localPosition.x, createNew_obj_1.transform.localPosition.y, 0);
        createNew_obj_1.transform.localScale = Vector3.one;

        menuElements[0] = createNew_obj_1.GetComponent<RectTransform>();
        childsElements[0] = createNew_obj_1.GetComponent<ChildElement>();
        childsElements[0].BuildCreateNewChild(this, 0);

        for (int i = 1; i < menuElements.Length; i++)
        {
            GameObject child_obj = Instantiate(childPrefab, content);
            child_obj.transform.localPosition = new Vector3(child_obj.transform.localPosition.x, child_obj.transform.localPosition.y, 0);
            child_obj.transform.localScale = Vector3.one;

            menuElements[i] = child_obj.GetComponent<RectTransform>();
            childsElements[i] = child_obj.GetComponent<ChildElement>();

            if (ChildData.childId == jsonParse.childs[i - 1].id)
            {
                childsElements[i].BuildChildElement(Resources.Load<Sprite>("Chars/Char" + jsonParse.childs[i - 1].avatar_id), jsonParse.childs[i - 1].name, TextsHolder._instance.GetTextForKey("obn_10_now_playing"), this, i);
        }
        else
            {
                childsElements[i].BuildChildElement(Resources.Load<Sprite>("Chars/Char" + jsonParse.childs[i - 1].avatar_id), jsonParse.childs[i - 1].name, TextsHolder._instance.GetTextForKey("obn_10_tap_to_switch"), this, i);
            }
        }

        CalculateDistance();

    }

    /// <summary>
    /// Finds the canvas named StatsCanvas for its scale, allocates the distance arrays and reads
    /// the width of entry 0, so menuElements must be non-empty. It also resets isStart and enables
    /// Update.
    /// </summary>
    void CalculateDistance()
    {
        canvas = GameObject.Find("StatsCanvas").GetComponent<RectTransform>();

        distanceReposition = new float[menuElements.Length];
        distance = new float[menuElements.Length];
        elementsWidth = menuElements[0].rect.width;

        isStart = true;
        isReady = true;
    }

    /// <summary>
    /// Recomputes every entry's offset from the centre and applies its scale effect each frame.
    /// </summary>
    void ReCalculate()
    {
        for (int i = 0; i < menuElements.Length; i++)
        {
            distanceReposition[i] = center.position.x - menuElements[i].position.x;
            distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);

            SetVisualEffects(i);
        }
    }

    void Update()
    {
        if (isReady)
        {
            ReCalculate();

            // Mathf.Min scans the whole array on each pass. Because the loop overwrites on every
            // match, the last index with the minimum distance wins a tie.
            for (int i = 0; i < menuElements.Length; i++)
            {
                if (Mathf.Min(distance) == distance[i])
                {
                    minButtonNum = i;
                }
            }

            if (!dragging && !isAnim)
            {
                if (minButtonNum >= 0 && minButtonNum < menuElements.Length)
                {
                    SetButton();

                    if (isStart && menuElements.Length > 1)
                    {
                        // Setting content's x to minus an entry's local x moves that entry to
                        // content's origin.
                        LerpToBttn(-menuElements[1].localPosition.x);
                    }
                    else
                    {
                        LerpToBttn(-menuElements[minButtonNum].localPosition.x);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only when the nearest entry changes does it pause running tweens on the button, reset its
    /// base scale for the aspect ratio and punch it. The label is refreshed every frame.
    /// </summary>
    void SetButton()
    {
        if (minButtonNum != previousMinButtonNum)
        {
            previousMinButtonNum = minButtonNum;
            bt_rect.DOPause();

            // Aspect 2 to 2.19 uses 0.85. Aspect 2.2 to 2.4 uses 0.85 and moves the button down
            // once. Any other aspect uses 1.05 by 1.05.
            if (Camera.main.aspect >= 2 && Camera.main.aspect <= 2.19f)
            {
                bt_rect.localScale = new Vector3(0.85f, 0.85f, 0.85f);
            }
            else if (Camera.main.aspect >= 2.2f && Camera.main.aspect <= 2.4f)
            {
                bt_rect.localScale = new Vector3(0.85f, 0.85f, 0.85f);

                if (!oneTime)
                {
                    bt_rect.anchoredPosition = new Vector2(0f, -65f);
                    oneTime = true;
                }

            }
            else
            {
                bt_rect.localScale = new Vector3(1.05f, 1.05f, 1f);
            }

            bt_rect.DOPunchScale(new Vector3(0.25f, 0.25f, 1f), 0.5f, 2, 1);

        }


        // A non-empty status marks a real child, giving the label "play with" plus the name, with
        // the order reversed for right-to-left text. Otherwise the create-new text is shown.
        if (childsElements[minButtonNum].status != null && childsElements[minButtonNum].status != string.Empty)
        {
            if (!TextsHolder._instance.RTL)
                whoWillPlay_text.text = TextsHolder._instance.GetTextForKey("obn_10_btn_play_with") + " " + childsElements[minButtonNum].child_name;
            else
                whoWillPlay_text.text = childsElements[minButtonNum].child_name + " " + TextsHolder._instance.GetTextForKey("obn_10_btn_play_with");
        }
        else
        {
            whoWillPlay_text.text = TextsHolder._instance.GetTextForKey("obn_10_create_new");
        }
    }

    /// <summary>
    /// Scale shrinks with distance from the centre and is clamped to between 1 and 1.3. With width
    /// 200 and canvas scale 1, an offset of 0 gives 320/200 = 1.6, clamped to 1.3. An offset of 200
    /// gives (320-100)/200 = 1.1. An offset of 440 gives 0.5, clamped to 1.
    /// </summary>
    void SetVisualEffects(int i)
    {
        float distEffect = Mathf.Abs((elementsWidth * 1.6f * canvas.localScale.x - Mathf.Abs(distanceReposition[i]) * 0.5f) / (elementsWidth * canvas.localScale.x));
        distEffect = Mathf.Clamp(distEffect, 1, 1.3f);

        menuElements[i].localScale = new Vector3(distEffect, distEffect, distEffect);
    }

    /// <summary>
    /// Eases content's anchored x a fraction of the way toward position each frame. It ends the
    /// start phase once within 50 units, after which Update follows the nearest entry.
    /// </summary>
    void LerpToBttn(float position)
    {
        float newX = Mathf.Lerp(content.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
        Vector2 newPos = new Vector2(newX, content.anchoredPosition.y);

        content.anchoredPosition = newPos;

        if (isStart)
        {
            if (Mathf.Abs(content.anchoredPosition.x - position) < 50)
            {
                isStart = false;
            }
        }
    }

    /// <summary>
    /// While dragging is true, Update stops snapping so the scroll view moves freely.
    /// </summary>
    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }

    /// <summary>
    /// Disables every entry button and the main button, then tweens content's local x over 0.5 s to
    /// centre entry id. On completion SwitchChildButton acts on minButtonNum, which Update has
    /// recomputed during the tween. The main button is made interactable again by OnEnable.
    /// </summary>
    public void AnimBtToCenter(int id)
    {
        for (int i = 0; i < childsElements.Length; i++)
        {
            childsElements[i].GetComponent<Button>().interactable = false;
        }
        bt_rect.GetComponent<Button>().interactable = false;

        isAnim = true;

        content.DOPause();

        content.DOLocalMoveX(-menuElements[id].localPosition.x, 0.5f).OnComplete(() => { isAnim = false; SwitchChildButton(); });

    }

    /// <summary>
    /// Waits one frame, then, if a map is loaded, rebuilds it through MapSpawner. After 0.3 s it
    /// refetches the station and updates the avatar marker.
    /// </summary>
    public IEnumerator PathMap()
    {
        PathMapLogic pathScript = FindObjectOfType<PathMapLogic>();
        
        yield return null;
        if(pathScript)
        {
            Debug.Log("child switched on the map");
            pathScript.GetComponent<MapSpawner>().SetMap();

            yield return new WaitForSeconds(0.3f);

            pathScript.GetStationCoroutine();

            AvatarMarker._instance.SetAvatar(ChildData.avatarId);
        }
    }
    
    /// <summary>
    /// Index 0, the create-new entry, opens the parent zone: directly in the Lobby scene, or after
    /// loading Lobby from elsewhere. Any other index copies child minButtonNum-1 from the cached
    /// JSON into ChildData and updates the stats bar. On the init path it also fills the bar and
    /// completes the intro.
    /// </summary>
    public void SwitchChildButton()
    {
        if (minButtonNum != 0)
        {
            GetAllChilds _jsonParse = JsonUtility.FromJson<GetAllChilds>(UserData.childsArr);

            int previousChildId = ChildData.childId;

            if (!UserData.fromInit)
            {
                StatsBar.instance.ShowSwitch();
            }
            else
            {
                StatsBar.instance.ShowSwitchWithAppearAnimation();
            }


            //Set Child By ID
            if (UserData.childsArr != null && UserData.childsArr != string.Empty)
            {
                ChildData.childId = _jsonParse.childs[minButtonNum - 1].id;
                ChildData.avatarId = _jsonParse.childs[minButtonNum - 1].avatar_id;
                ChildData.childName = _jsonParse.childs[minButtonNum - 1].name;
                ChildData.crownsNo = _jsonParse.childs[minButtonNum - 1].crowns;
                ChildData.stationNo = _jsonParse.childs[minButtonNum - 1].current_station;


                if (!UserData.fromInit)
                {
                    StatsBar.instance.SwitchChild();
                }
                else
                {

                   
                        if (StatsBar.instance)
                        {
                            StatsBar.instance.FillNameAndAvatar();
                            StatsBar.instance.SetExpBar(ChildData.stationNo - 1, true);

                            // This shows progress toward 180 or 360. Station 50 gives "50" /
                            // "180", and station 200 gives "200" / "360".
                            int num1 = ChildData.stationNo;
                            string num2 = "180";

                            if (num1 >= 180)
                            {
                                num2 = "360";
                            }
                            else
                            {
                                if (num1 > 360)
                                    num1 = 360;
                            }

                            StatsBar.instance.SetLeftAndRightText(num1.ToString(), num2);

                            StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo,
                     MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);

                        }                    
                        Lobby.instance.CompleteIntro();
                }
            }

            // Map, avatar marker, listeners and video recommendations are refreshed only when the
            // child id really changed, so re-selecting the current child does nothing more.
            if (ChildData.childId != previousChildId)
            {
                Debug.Log("child switched");
                
                PathMapLogic pathScript = FindObjectOfType<PathMapLogic>();

                if (pathScript)
                {
                    Debug.Log("child switched on the map");
                    if(onChildChanged != null)
                        onChildChanged.Invoke();

                    pathScript.GetStationCoroutine();

                    AvatarMarker._instance.SetAvatar(ChildData.avatarId);
                }

                if (VideoSceneLogic.instance)
                {
                    VideoSceneLogic.instance.GetNewRecommended();
                }


            }

        }
        else
        {
            if(SceneManager.GetActiveScene().name == "Lobby")
            {
                ParentZone_Controller._instance.ShowHide_ParentZone();
            }
            else
            {
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(8f / 255f, 70f / 255f, 99f / 255f), "Lobby");
                }
                else
                {
                    SceneManager.LoadScene("Lobby");
                }

                ParentZone_Controller._instance.ShowHide_ParentZone();
            }                
        }
        
    }

    /// <summary>
    /// Once set, it stays set for this component's lifetime because OnEnable never resets it, so
    /// the 2.2 to 2.4 aspect offset is applied only once.
    /// </summary>
    bool oneTime;
}
