/*
 * Measures one stretch of play time in Time.time seconds, with pause and resume, and reports it in
 * milliseconds. A startTime of 0 means no measurement is active, and the getters then return 0.
 * The running segment is added to curTime whenever the timer pauses or stops. OnApplicationPause
 * pauses and later resumes only a timer it found running.
 */
using UnityEngine;

/// <summary>
/// Usage:
/// 1. Drag and Drop Timer.prefab to field Scene Install with prefab Timer
/// 2. Use StartTimer() when need start timer
/// 3. Use GetTimeAndStopTimer() for get value timer and stop calculate time
/// </summary>
public class TimerSingle : MonoBehaviour
{
    private static TimerSingle instance;

    /// <summary>
    /// Returns the existing instance, else one found in the scene, else a new object kept across
    /// scene loads.
    /// </summary>
    public static TimerSingle Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TimerSingle>();
                if (instance == null)
                {
                    GameObject go = new GameObject("TimerSingleton");
                    go.name = "TimerSingleton";
                    instance = go.AddComponent<TimerSingle>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    float startTime;
    float curTime;

    bool started;
    bool pausedByApplication;

    /// <summary>
    /// The first instance survives scene loads; any later one is destroyed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void StartTimer()
    {
        started = true;
        curTime = 0f;
        startTime = Time.time;
    }

    public void PauseTimer()
    {
        started = false;
        curTime += Time.time - startTime;
    }

    public void ContinueTimer()
    {
        if (startTime == 0)
        {
            return;
        }
        started = true;
        startTime = Time.time;
    }

    /// <summary>
    /// Adds the running segment, resets both fields and returns milliseconds. Started at 2.0,
    /// paused at 5.0, continued at 10.0 and read at 11.5, it returns (3 + 1.5) × 1000 = 4500.
    /// </summary>
    public float GetTimeAndStopTimer()
    {
        if (startTime == 0)
        {
            return 0f;
        }

        if (started)
        {
            started = false;
            curTime += Time.time - startTime;
        }
        float ret = curTime;
        startTime = 0f;
        curTime = 0f;
        return ret * 1000f;
    }
    public float GetCurTime()
    {
        if (startTime == 0)
        {
            return 0f;
        }
        if (started == false)
        {
            return curTime * 1000f;
        }
        else
        {
            return (curTime + Time.time - startTime)*1000f;
        }
    }
    
    /// <summary>
    /// Returns the accumulated time without the running segment, and stops the timer without
    /// resetting it.
    /// </summary>
    public float GetLastTime()
    {
        if (startTime == 0)
        {
            return 0f;
        }
        started = false;
        return curTime * 1000f;

    }

    /// <summary>
    /// Replaces the accumulated seconds and starts a new segment from now, without changing
    /// started.
    /// </summary>
    public void SetCurTime(float timeToSet)
    {
        curTime = timeToSet;
        startTime = Time.time;
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (started)
            {
                PauseTimer();
                pausedByApplication = true;
            }

        }
        else
        {
            if (pausedByApplication)
            {
                pausedByApplication = false;
                ContinueTimer();
            }

        }
    }
}
