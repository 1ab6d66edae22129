/*
 * Handles Facebook sign-up and sign-in against the app's own server, then moves the UI forward
 * based on which screen is active. Registration posts the profile fields and, on success, chains
 * into the login request with fromReg set. Auto-login reuses the stored email and token with
 * fromReg cleared. A successful login fills and saves UserData, then either advances the
 * registration flow or loads the child list for the current scene. Both requests read the shared
 * email and token fields, so those must hold values before either runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class SocialLogin : MonoBehaviour
{
    public static SocialLogin _instance;

    private string accessToken, email;
    private bool isLogIn;

    /// <summary>
    /// True only between a successful registration and the end of the login it triggers. Every
    /// branch of SendFbLogIn that reads it clears it.
    /// </summary>
    bool fromReg = false;

    string  fName;
    string  lName;

    /// <summary>
    /// Any later copy is destroyed, so the first instance stays alive across scenes.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else {  Destroy(gameObject); }
    }

    private void Start()
    {
        InitFacebook();
    }

    //==================================================================
    // Facebook
    //==================================================================
    void InitFacebook()
    {


    }

    void OnInitComplete()
    {


    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game shown: " + isGameShown);
    }

    // Facebook LogIn
    public void FacebookLogin(bool _isLogIn)
    {
        isLogIn = _isLogIn;
        var perms = new List<string>() { "public_profile", "email" };

    }

    private void FetchFBProfile()
    {
    }

    //====================================================================
    // GooglePlus
    public void GoogleSignIn(string email,string password)
    {

    }

    // Server Interaction FacebookRegistration
    IEnumerator SendFbRegistration()
    {
        // On network failure or an empty reply, it re-enables the menu when a UIManager exists and
        // runs the connection check. On a server refusal, it shows the server message. On success,
        // it stores the user id and email and continues with the login request.
        WWWForm form = new WWWForm();
        Debug.Log("fb registration");
        form.AddField("email", email);
        form.AddField("access_token", accessToken);
        form.AddField("first_name", fName);
        form.AddField("last_name", lName);


        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.facebookRegistration, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[SocialLogin] SendFbLogIn error");
            if (UIManager.instance != null)
            {
                UIManager.instance.InteractionMenu1(true);

            }
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            SolrevexAuth resp = JsonUtility.FromJson<SolrevexAuth>(www.text);

            if (!resp.success)
            {
                //blocked user
                if (resp.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("[SocialLogin] not success");
                if (UIManager.instance != null)
                {
                    UIManager.instance.InteractionMenu1(true);
                }
                // Shown for every refusal, so a blocked user sees both the block popup and this
                // message.
                AlertsSingleton._instance.ServerMessage_PopUp_Show(resp.message, false);
            }
            else
            {
                Debug.Log("[SocialLogin] success");

                UserData.userId = resp.user.id;
                UserData.email = resp.user.email;
                // Tells SendFbLogIn to continue the registration flow instead of fetching
                // children.
                fromReg = true;

                AnalyticsSingleton._instance.Send_Facebook_Signin();

                StartCoroutine(SendFbLogIn());

            }
        }
    }

    // Server Interaction FacebookLogIn
    public void FBAutoLogIn()
    {
        // Loads saved credentials into the shared fields the login request posts. Clearing fromReg
        // sends success to the child-fetching branch.
        email = UserData.email;
        accessToken = UserData.accessToken;
        fromReg = false;
        StartCoroutine(SendFbLogIn());
    }

    IEnumerator SendFbLogIn()
    {
        WWWForm form = new WWWForm();
        Debug.Log("fb logIn");
        form.AddField("email", email);
        form.AddField("access_token", accessToken);
        // PlayerPrefs returns an empty string for a missing key, and that empty value is sent as
        // the udid.
        form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
        form.AddField("device_name", Utils.Consts.SystemConsts.DeviceName);
        form.AddField("device_model", Utils.Consts.SystemConsts.DeviceModel);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.facebookLogIn, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            fromReg = false;
            Debug.Log("[SocialLogin] SendFbLogIn error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            SolrevexAuth resp = JsonUtility.FromJson<SolrevexAuth>(www.text);

            if (!resp.success)
            {
                Debug.Log("not success");
                //blocked user
                if (resp.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                // Checked separately from the block message, so both popups can appear. The user
                // id is stored before the devices-limit popup opens.
                if (resp.limit)
                {
                    UserData.userId = resp.user.id;
                    AlertsSingleton._instance.DevicesLimit_PopUp_Show(true);
                }
                // Re-enables the sign-up controls so the user can try again after a failed
                // registration login.
                if (fromReg)
                {
                    fromReg = false;
                    // As on success, RegistrationSystem tells the onboarding flow from the parent zone.
                    if (RegistrationSystem._instance != null)
                    {
                        UIManager.instance.InteractionMenu1(true);
                    }
                    else
                    {
                        ParentZone_Controller._instance.signup.SetInteraction(true);
                    }
                }
            }
            else
            {
                Debug.Log("success");

                // Saves the token and sets the remember-me and Facebook flags before writing the
                // user to disk, so the stored record carries everything FBAutoLogIn later reads.
                UserData.userId = resp.user.id;
                UserData.email = resp.user.email;
                UserData.accessToken = accessToken;
                UserData.rememberMe =  1;
                UserData.fbLogIn = 1;
                UserData.Instance.SaveUserOnDrive();
                AnalyticsSingleton._instance.Send_Parents_Zone_Facebook_Login();

                if (fromReg)
                {
                    fromReg = false;
                    if (RegistrationSystem._instance != null)
                    {
                        // The text direction decides both which way the onboarding steps slide and
                        // which notification popup variant is shown.
                        if (!TextsHolder._instance.RTL)
                        {
                            UIManager.instance.MoveSetp_Right();
                        }
                        else
                        {
                            UIManager.instance.MoveSetp_Left();
                        }

                        if (!TextsHolder._instance.RTL)
                        {
                            RegistrationSystem._instance.notiffication_popUp.ShowPopUp(true);
                        }
                        else
                        {
                            RegistrationSystem._instance.rtl_notiffication_popUp.ShowPopUp(true);
                        }

                        // The registration path saves tutorial step 1, while a plain login saves
                        // 0.
                        UserData.tutorialStepReady = 1;
                        UserData.Instance.SaveTutorialData();
                    }
                    else
                    {
                        ParentZone_Controller._instance.signup.Finish_SignUp();
                    }
                }
                else
                {
                    UserData.tutorialStepReady = 0;
                    UserData.Instance.SaveTutorialData();
                    // The child-list loader is chosen by the active scene name; any scene other
                    // than Initialization and LogIn goes to the parent zone controller.
                    if (SceneManager.GetActiveScene().name == "Initialization")
                    {
                        Initialization._instance.GetFbChilds();
                    }
                    else if (SceneManager.GetActiveScene().name == "LogIn")
                    {
                        RegistrationSystem._instance.GetChildsFromFb();
                    }
                    else
                    {
                        ParentZone_Controller._instance.login.GetChilds_Internal();
                    }
                }
            }
        }
    }



}
