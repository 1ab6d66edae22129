/*
 * Caches images as PNG files in a CachedImages folder under the app's persistent data path and
 * loads them back as textures, behind a lazily created singleton that survives scene loads. Awake
 * makes sure the folder exists and loads three generic placeholder textures from Resources. The
 * busy flag is set elsewhere and is cleared on every scene load.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.SceneManagement;

public class CachedImages : MonoBehaviour
{
    private static CachedImages instance;
    public bool busy;

    public Texture2D generic360x320;
    public Texture2D generic600x320;
    public Texture2D generic1850x580;

    /// <summary>
    /// Returns the existing instance, else one found in the scene, else a new GameObject.
    /// AddComponent runs Awake at once, which claims instance, creates the folder and loads the
    /// placeholders before the getter stores the same component.
    /// </summary>
    public static CachedImages Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CachedImages>();
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "CachedImages";
                    instance = go.AddComponent<CachedImages>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Clearing on each load means a busy state begun in one scene never carries into the next.
        busy = false;
    }

    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            if (!Directory.Exists(Application.persistentDataPath + "/CachedImages"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/CachedImages");
            }

            generic360x320 = Resources.Load<Texture2D>("GenericImages/generic360x320");
            generic600x320 = Resources.Load<Texture2D>("GenericImages/generic600x320");
            generic1850x580 = Resources.Load<Texture2D>("GenericImages/generic1850x580");

        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveTextureToFile(Texture2D tex, string textureName)
    {
        byte[] bytes = tex.EncodeToPNG();
        // Path.GetFileName keeps only the last segment, so "posters/show.png" and "show.png" map
        // to the same cached file, and the later save overwrites the earlier one.
        File.WriteAllBytes(Application.persistentDataPath + "/CachedImages/" + Path.GetFileName(textureName), bytes);
    }

    public Texture2D GetTextureFromFile(string textureName)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/CachedImages"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/CachedImages");
        }
        Texture2D texture = null;
        byte[] fileData;
        string filePath = Application.persistentDataPath + "/CachedImages/" + Path.GetFileName(textureName);
        if (File.Exists(filePath))
        {
            fileData = File.ReadAllBytes(filePath);
            // The 2x2 size is only a starting size, since LoadImage resizes the texture to the
            // decoded image; when no file was saved under that name, null is returned.
            texture = new Texture2D(2, 2);
            texture.LoadImage(fileData);
        }
        return texture;
    }

}
