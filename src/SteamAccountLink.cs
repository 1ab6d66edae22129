/*
 * Logs the Steam user's ID and persona name one second after start and again on each press of G.
 * The component is kept across scene loads. Init logs an error instead when SteamManager reports
 * Steam uninitialized or the user is not logged on.
 */
using UnityEngine;
using Steamworks;

public class SteamAccountLink : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
        Invoke("Init", 1);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.G))
        { 
        Init();
        }
        
    }
    public void Init()
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogError("Steamworks not initialized!");
            return;
        }

        // Check if the user is logged into Steam
        if (SteamUser.BLoggedOn())
        {
            

            CSteamID steamId = SteamUser.GetSteamID();
            string email = SteamFriends.GetPersonaName();

            Debug.Log("User's Steam ID: " + steamId.ToString());
            Debug.Log("email" + email);
        }
        else
        {
            Debug.LogError("User not logged in to Steam.");
        }
    }
}
