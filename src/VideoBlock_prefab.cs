/*
 * Fills one video list entry: title, watched-of-total time, description and thumbnail. SetData
 * formats the current time from milliseconds and orders the time text by reading direction. It
 * then resizes the entry to fit its description and, when a URL is given, loads the thumbnail in a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VideoBlock_prefab : MonoBehaviour
{
    public Text videoName;
    public Text time;
    public Text description;
    public RawImage image;

    private float holderHeight = 150;
    private float descriptionHeight = 29;

    public string url;

    public void SetData(string _name, int _currentTime, string _fullTime, string _addedValue, string _url)
    {
        // Integer division drops the milliseconds before the float conversion: 125900 ms gives 125
        // s, which is 2 minutes and 5 seconds, shown as 02:05.
        float timeInSecs = _currentTime / 1000;
        int mins = (int)timeInSecs / 60;
        int secs = (int)timeInSecs - (mins * 60);
        string secsString = string.Empty;
        string minsString = string.Empty;

        // Both parts are padded to two digits; minutes of 100 or more are shown in full.
        if (secs <= 0) secsString = "00";
        else
        if (secs < 10) secsString = "0" + secs.ToString();
        else secsString = secs.ToString();

        if (mins <= 0) minsString = "00";
        else
        if (mins < 10) minsString = "0" + mins.ToString();
        else minsString = mins.ToString();

        videoName.text = TextsHolder._instance.RTL ? FlipText.FlipString(_name) : _name;
        description.GetComponent<DescriptionAlignment>().SetText(_addedValue);

        if (TextsHolder._instance.RTL)
        {
            // In right-to-left mode the parts come in reverse order, with the total time first.
            time.text = _fullTime + "<color=grey> " + TextsHolder._instance.GetTextForKey("prz_5_out_of", true) + " </color>" + minsString + ":" + secsString;
        }
        else
        {
            time.text = minsString + ":" + secsString + "<color=grey> " + TextsHolder._instance.GetTextForKey("prz_5_out_of", true) + " </color>" + _fullTime;
        }

        SetHolderSize();

        url = _url;
        if (url != string.Empty && url != null)
        {
            StartCoroutine(DownloadImage());
        }
    }

    IEnumerator DownloadImage()
    {
        // A 4×4 placeholder texture is assigned first; the download replaces its contents only on
        // success.
        image.texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            www.LoadImageIntoTexture(image.texture as Texture2D);
            // The color is set to white only after a successful load.
            image.color = Color.white;
        }
    }

    private void SetHolderSize()
    {
        Vector2 descriptionSize = description.rectTransform.sizeDelta;
        // The entry grows by however much the description exceeds its 29-unit base: a 58-unit
        // description gives 150 + 29 = 179.
        float mySize = holderHeight + (descriptionSize.y - descriptionHeight);

        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, mySize);
        gameObject.GetComponent<LayoutElement>().preferredHeight = mySize;
    }
}
