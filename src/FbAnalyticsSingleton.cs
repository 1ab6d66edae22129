/*
 * Keeps a single FbAnalyticsSingleton alive across scene loads through _instance, and Awake
 * destroys any later copy; callers reach the event methods through _instance.
 */
using UnityEngine;

public class FbAnalyticsSingleton : MonoBehaviour
{
    public static FbAnalyticsSingleton _instance;

    // Use this for initialization
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

    }

    public void Event_Start_Onboarding()
    {
    }

    public void Event_Registration()
    {
    }

    public void Event_Facebook_Registration()
    {
    }

    public void Event_Finish_Onboarding()
    {
    }

    public void Event_Click_Subscription_Button()
    {
    }

    public void Event_Subscription()
    {
    }

}
