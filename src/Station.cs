/*
 * Holds one path station's display state and server fields: number, topic colour, stars, key
 * marker and subscription lock. A map controller writes the server data into it. GoStation and
 * PlayStation react to the player's taps. Star counts index the `stars` array, which must hold at
 * least three entries.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Map
{
	public Transform mapParts;
	public Color color;
	public List<Station> Stations = new List<Station>();
}

public class Station : MonoBehaviour{
    public int stationNo;
    public SpriteRenderer spriteRender;
    public GameObject lockUnsubscribe;
    public TextMesh stationText;
    public GameObject[] stars;

    public Sprite greySprite,blueSprite,redSprite,yellowSprite, blockSprite;
    public SpriteRenderer keySprite;
    public GameObject keyObj;
    public Color blueColor, redColor, yellowColor, greyColor;
    public bool exists;
    public bool keyStation;

    public int game;
    public string topic;
    public string type;
    public bool closed;
    public int subject;
    public int id;
    public int starsAmount;
    public string title;

    public Transform pathParent;
    public List<Vector3> path;

    bool needSubscription;
    
    void Awake()
    {
        // Reads the number printed on the prefab text; if the text is not a number, stationNo ends
        // up 0.
        int.TryParse(stationText.text, out stationNo);
        PopulatePath();
    }

    /// <summary>
    /// Caches the world positions of pathParent's children for the avatar walk. Later moves of
    /// those points are not seen until this runs again.
    /// </summary>
    public void PopulatePath(){
        path = new List<Vector3>();
        for(int i=0; i<pathParent.childCount; i++){
            path.Add(pathParent.GetChild(i).position);
        }
    }

    public void SetStationNumber(int number){
        stationNo = number;
        stationText.text = number.ToString();
    }

    public void SetUnsubcribeStation(){
        spriteRender.sprite = blockSprite;
        stationText.color = Color.white;
        lockUnsubscribe.SetActive(true);
        needSubscription = true;
    }
    
    public void SetOpenStation(){
        needSubscription = false;
    }

    /// <summary>
    /// Ignored while the station is subscription-locked, so the blocked sprite is kept. Unknown
    /// topics, including "none" and "", fall to grey.
    /// </summary>
    public void SetStationType(string topicType){
        if(needSubscription){
            return;
        }
        topic = topicType;
        switch(topic){
            case "english" : spriteRender.sprite = redSprite;
                                                stationText.color = redColor;
            break;
            case "math" : spriteRender.sprite = blueSprite;
                                                stationText.color = blueColor;
            break;
            case "facts of life" : spriteRender.sprite = yellowSprite;
                                                stationText.color = yellowColor;
            break;
            default : spriteRender.sprite = greySprite;
                        stationText.color = greyColor;
            break;
        }
    }

    public void SetKeyStation(bool hasKey){
        keyStation = hasKey;
        keyObj.SetActive(hasKey);
    }

    /// <summary>
    /// Shows the first newStarsAmount stars, which must not exceed stars.Length. The key is only
    /// hidden here, so a count of 0 leaves it as it was.
    /// </summary>
    public void SetAmountOfStars(int newStarsAmount){
        HideAllStars();
        starsAmount = newStarsAmount;
        for(int i = 0; i < starsAmount; i++){
            stars[i].SetActive(true);
            stars[i].GetComponent<SpriteRenderer>().color = Color.white;
        }
        if(keyStation && newStarsAmount > 0){
            keyObj.SetActive(false);
        }
    }

    public void giveMe3statrs()
    {
        SetAmountOfStarsAnimated(3);
    }
    /// <summary>
    /// Stars start at local y 0.2 and transparent, then rise one after another. Each move is
    /// appended for 0.5 s, and its fade is inserted at 0, 0.5 and 1 s so it lines up with its move.
    /// Two stars take 0–0.5 s and 0.5–1 s.
    /// </summary>
    public void SetAmountOfStarsAnimated(int newStarsAmount){
        HideAllStars();

        foreach (var star in stars)
        {
            star.transform.localPosition = new Vector3(star.transform.localPosition.x,.2f,star.transform.localPosition.z);
            star.GetComponent<SpriteRenderer>().color =  new Color(1,1,1,0);
        }

        starsAmount = newStarsAmount;
        for(int i = 0; i < starsAmount; i++){
            stars[i].SetActive(true);
        }
        if(keyStation && newStarsAmount > 0){
            keyObj.SetActive(false);
        }
        if(newStarsAmount>0)
        {
            var s = DOTween.Sequence();
            s.Append(stars[0].transform.DOLocalMoveY(.370f,.5f).SetEase(Ease.OutBack));
            s.Insert(0,stars[0].GetComponent<SpriteRenderer>().DOColor(Color.white,.5f));
            
            if(newStarsAmount>1)
            {
                s.Append(stars[1].transform.DOLocalMoveY(.5f,.5f).SetEase(Ease.OutBack));
                s.Insert(.5f,stars[1].GetComponent<SpriteRenderer>().DOColor(Color.white,.5f));

                if(newStarsAmount>2)
                {
                    s.Append(stars[2].transform.DOLocalMoveY(.370f,.5f).SetEase(Ease.OutBack));
                    s.Insert(1,stars[2].GetComponent<SpriteRenderer>().DOColor(Color.white,.5f));
                }
            }
        }
    }

    public void PlaceKey()
    {
        if(keyStation){
            keyObj.SetActive(true);
        }
    }

    /// <summary>
    /// Resets the resting heights: the middle star sits at 0.5, above the outer two at 0.37.
    /// </summary>
    public void HideAllStars()
    {
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
            star.transform.localScale = Vector3.one;
        }

        stars[0].transform.localPosition = new Vector3(stars[0].transform.localPosition.x,.370f,stars[0].transform.localPosition.z);
        stars[1].transform.localPosition = new Vector3(stars[1].transform.localPosition.x,.5f,stars[1].transform.localPosition.z);
        stars[2].transform.localPosition = new Vector3(stars[2].transform.localPosition.x,.370f,stars[2].transform.localPosition.z);
    }


    public void closeStation()
    {
        HideAllStars();
        closed = true;
        spriteRender.sprite = greySprite;
        stationText.color = greyColor;
    }


    /// <summary>
    /// A subscription lock opens the subscribe popup but does not stop the method, so an open
    /// station still zooms the camera.
    /// </summary>
    public void GoStation(){       
        if(needSubscription){
            Subscribe_PopUp.instance.Open_SubscribePopUp();
        }
        if(closed){
            return;
        }
        Debug.Log("Animate to station: " + stationNo);
        CameraMooving._instance.choosenStation = this;
        CameraMooving._instance.ZoomInToPos(transform.position);
    }

    /// <summary>
    /// Only stations filled from server data open the play popup; type "video" selects the video
    /// flag.
    /// </summary>
    public void PlayStation(){
        Debug.Log("Play station: " + stationNo);
        if(!exists){
            Debug.Log("doesn't exist");
            return;
        }
        PlayPopUp.instance.BuildPlayPopUp(type == "video", game, topic, title, "", stationNo, id, subject, keyStation);
    }
}
