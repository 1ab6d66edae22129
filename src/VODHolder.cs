/*
 * Caches the last JSON string and the downloaded thumbnail sprites for three lists: promoted,
 * series and media. Callers ask whether a JSON string matches the stored one, and look thumbnails
 * up by URL before adding new ones. A single instance persists across scene loads. It destroys
 * itself whenever the Lobby scene loads, so the cache lasts only until the next Lobby load.
 */
using System.Collections.Generic;
using UnityEngine;

public class VODHolder : MonoBehaviour
{
    public static VODHolder _instance;

    #region VodVariables
    public string promotedString;
    public string seriesString;
    public string mediaString;

    public List<Sprite> promotedThumbnails;
    public List<Sprite> seriesThumbnails;
    public List<Sprite> mediaThumbnails;
    #endregion

    /// <summary>
    /// The first instance gets fresh lists and survives scene loads; any other instance is
    /// destroyed.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            promotedThumbnails = new List<Sprite>();
            seriesThumbnails = new List<Sprite>();
            mediaThumbnails = new List<Sprite>();

            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Adds without checking for duplicates.
    /// </summary>
    public void AddPromotedThumbnail(Sprite thumbnail)
    {
        promotedThumbnails.Add(thumbnail);
    }

    /// <summary>
    /// Matches on sprite name, so a thumbnail is found only if its name equals the URL; returns the
    /// first match or null.
    /// </summary>
    public Sprite PromotedThumbnailExist(string imageURL)
    {
        if (promotedThumbnails.Count == 0)
        {
            return null;
        }

        foreach (var item in promotedThumbnails)
        {
            if (item.name == imageURL)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Compares and stores in one step. With nothing stored, or a different string, it stores
    /// jsonStr and returns false; an equal string returns true. Calls with "A", "A", "B" return
    /// false, true, false.
    /// </summary>
    public bool PromotedJsonIsTheSame(string jsonStr)
    {
        if (string.IsNullOrEmpty(promotedString))
        {
            promotedString = jsonStr;
            return false;
        }
        if (jsonStr == promotedString)
        {
            return true;
        }
        else
        {
            promotedString = jsonStr;
            return false;
        }
    }

    public void AddSeriesThumbnail(Sprite thumbnail)
    {
        seriesThumbnails.Add(thumbnail);
    }

    public Sprite SeriesThumbnailExist(string imageURL)
    {
        if (seriesThumbnails.Count == 0)
        {
            return null;
        }

        foreach (var item in seriesThumbnails)
        {
            if (item.name == imageURL)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Same compare-and-store rule as PromotedJsonIsTheSame, for the series string.
    /// </summary>
    public bool SeriesJsonIsTheSame(string jsonStr)
    {
        if (string.IsNullOrEmpty(seriesString))
        {
            seriesString = jsonStr;
            return false;
        }
        if (jsonStr == seriesString)
        {
            return true;
        }
        else
        {
            seriesString = jsonStr;
            return false;
        }
    }

    public void AddMediaThumbnail(Sprite thumbnail)
    {
        mediaThumbnails.Add(thumbnail);
    }

    public Sprite MediaThumbnailExist(string imageURL)
    {
        if (mediaThumbnails.Count == 0)
        {
            return null;
        }

        foreach (var item in mediaThumbnails)
        {
            if (item.name == imageURL)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Same compare-and-store rule, for the media string.
    /// </summary>
    public bool MediaJsonIsTheSame(string jsonStr)
    {
        if (string.IsNullOrEmpty(mediaString))
        {
            mediaString = jsonStr;
            return false;
        }
        if (jsonStr == mediaString)
        {
            return true;
        }
        else
        {
            mediaString = jsonStr;
            return false;
        }
    }

    void OnEnable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Loading the Lobby destroys this object, dropping every cached string and sprite list.
    /// </summary>
    void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (scene.name == "Lobby")
        {
            Destroy(gameObject);
        }
    }
}
