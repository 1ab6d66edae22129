// Stand-in for the Steamworks.NET sample script SteamManager: Steam is not running here, so Initialized stays false.
using Steamworks;
using UnityEngine;

/// <summary>
/// Keeps a single SteamManager across scene loads, and Initialized is true only when SteamAPI.Init
/// succeeded in that object's Awake.
/// </summary>
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    private bool m_bInitialized;

    public static bool Initialized
    {
        get { return s_instance != null && s_instance.m_bInitialized; }
    }

    protected virtual void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
        {
            Debug.Log("[Steamworks.NET] SteamAPI.Init() failed: Steam is not running.");
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this)
        {
            return;
        }
        s_instance = null;
        if (m_bInitialized)
        {
            SteamAPI.Shutdown();
        }
    }

    protected virtual void Update()
    {
        if (m_bInitialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
