using UnityEngine;

/// <summary>
/// User values are static, so every UserData instance, including the lazy singleton, shares one
/// set. The log-in, the tutorial step and the downloads choice are kept in PlayerPrefs.
/// </summary>
public class UserData
{
    private static UserData instance;
    public static int userId;
    public static string email;
    public static string pass;
    public static int rememberMe;
    public static int fbLogIn;
    public static string accessToken;
    public static string status;
    public static int tutorialStepReady;
    public static string childsArr;
    public static int downloadsActive;
    public static bool fromInit;
    public static bool autoLogIn;


    public static UserData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserData();
            }
            return instance;
        }
    }

    /// <summary>
    /// Reads whether the last log-in is to be repeated automatically (1) and the downloads choice,
    /// which belongs to the device and is read before any log-in.
    /// </summary>
    public void LoadRememberMe()
    {
        rememberMe = PlayerPrefs.GetInt("rememberMe", 0);
        downloadsActive = PlayerPrefs.GetInt("downloadsActive", 0);
    }

    /// <summary>
    /// Reads the saved log-in: e-mail and password, or the Facebook token when fbLogIn is 1.
    /// </summary>
    public void LoadUser()
    {
        userId = PlayerPrefs.GetInt("userId", 0);
        email = PlayerPrefs.GetString("email", string.Empty);
        pass = PlayerPrefs.GetString("pass", string.Empty);
        fbLogIn = PlayerPrefs.GetInt("fbLogIn", 0);
        accessToken = PlayerPrefs.GetString("accessToken", string.Empty);
        tutorialStepReady = PlayerPrefs.GetInt("tutorialStepReady", 0);
    }

    public void SaveUserOnDrive()
    {
        PlayerPrefs.SetInt("rememberMe", rememberMe);
        PlayerPrefs.SetInt("userId", userId);
        PlayerPrefs.SetString("email", email ?? string.Empty);
        PlayerPrefs.SetString("pass", pass ?? string.Empty);
        PlayerPrefs.SetInt("fbLogIn", fbLogIn);
        PlayerPrefs.SetString("accessToken", accessToken ?? string.Empty);
        PlayerPrefs.Save();
    }

    public void SaveTutorialData()
    {
        PlayerPrefs.SetInt("tutorialStepReady", tutorialStepReady);
        PlayerPrefs.Save();
    }

    public void SaveDownloadsActive()
    {
        PlayerPrefs.SetInt("downloadsActive", downloadsActive);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Clears the user in memory and the saved log-in, so the next start goes to the LogIn scene.
    /// The downloads choice stays with the device.
    /// </summary>
    public void ResetUser()
    {
        userId = 0;
        email = null;
        pass = string.Empty;
        rememberMe = 0;
        fbLogIn = 0;
        accessToken = string.Empty;
        status = string.Empty;
        tutorialStepReady = 0;
        childsArr = string.Empty;
        autoLogIn = false;

        PlayerPrefs.DeleteKey("rememberMe");
        PlayerPrefs.DeleteKey("userId");
        PlayerPrefs.DeleteKey("email");
        PlayerPrefs.DeleteKey("pass");
        PlayerPrefs.DeleteKey("fbLogIn");
        PlayerPrefs.DeleteKey("accessToken");
        PlayerPrefs.DeleteKey("tutorialStepReady");
        PlayerPrefs.Save();
    }
}
