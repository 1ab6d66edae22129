/*
 * Animates the login side panel in and out, swaps it with the reset-password panel, and posts
 * reset-password requests. Every public method reads TextsHolder._instance.RTL on each call and
 * drives either the LTR or the mirrored RTL set of objects, so both sets must be assigned. Panels
 * slide between startPos and 0 while backgrounds fade. The reset request disables buttons_interact
 * until the server reply is handled.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils.Consts;

public class LoginAnim : MonoBehaviour
{
    public RectTransform canvas;
    [Space(10)]
    public RectTransform[] menus;
    [Space(10)]
    public GameObject LoginElement;
    public GameObject rtl_LoginElement;
    [SerializeField]
    private UnityEngine.UI.Image solrevexHider;
    [Space(5)]
    public UnityEngine.UI.Image backGround;
    public UnityEngine.UI.Image rtl_backGround;
    [Space(10)]
    public RectTransform login_SidePanel;
    public RectTransform rtl_login_SidePanel;
    public GameObject resetPass_SidePanel;
    public GameObject rtl_ResetPass_SidePanel;
    [Space(10)]
    public InputField mail_field;
    public InputField rtl_mail_field;

    public Button[] buttons_interact;

    private string mail_string;
    /// <summary>
    /// Local x of a side panel when it is hidden; 0 is its shown position.
    /// </summary>
    private float startPos = -675;
    private float speedColor = 1;
    private float speedTransform = .5f;

    public RectTransform[] logIn_holder;

    private void OnEnable()
    {
        if (Camera.main.aspect >= 2f)
        {
            float screenAspect = Camera.main.aspect;
        }
    }

    public void ShowLogIn()
    {
        if (!TextsHolder._instance.RTL)
        {
            LoginElement.SetActive(true);
            // Turning on raycasts lets the background block clicks on the menus behind it during
            // and after the fade.
            backGround.raycastTarget = true;
            // The hider image is made opaque only in LTR; RTL keeps it transparent.
            solrevexHider.color = new Color(1, 1, 1, 1);
            backGround.DOColor(new Color(1, 1, 1, 1), speedColor);
            login_SidePanel.DOLocalMoveX(0, speedTransform);
        }
        else
        {
            rtl_LoginElement.SetActive(true);
            rtl_backGround.raycastTarget = true;
            solrevexHider.color = new Color(1, 1, 1, 0);
            rtl_backGround.DOColor(new Color(1, 1, 1, 1), speedColor);
            rtl_login_SidePanel.DOLocalMoveX(0, speedTransform);
        }
    }

    public void HideLogIn()
    {
        // GoToRegistration runs first, so under FullOnBoarding each call to HideLogIn shifts the
        // menus again.
        GoToRegistration();
        if (!TextsHolder._instance.RTL)
        {
            // Raycasts go off at once so the menus respond while the background fades; the element
            // is deactivated only after the one-second fade ends.
            backGround.raycastTarget = false;
            solrevexHider.color = new Color(1, 1, 1, 0);
            backGround.DOColor(new Color(1, 1, 1, 0), speedColor).OnComplete(() =>
            {
                LoginElement.SetActive(false);
            });
            login_SidePanel.DOLocalMoveX(startPos, speedTransform);
        }
        else
        {
            rtl_backGround.raycastTarget = false;
            solrevexHider.color = new Color(1, 1, 1, 0);
            rtl_backGround.DOColor(new Color(1, 1, 1, 0), speedColor).OnComplete(() =>
            {
                rtl_LoginElement.SetActive(false);
            });
            rtl_login_SidePanel.DOLocalMoveX(startPos, speedTransform);
        }
    }

    public void GoToRegistration()
    {
        // Only the FullOnBoarding path moves anything. Each menu shifts by one canvas width, left
        // in LTR and right in RTL: with a 1080-wide canvas, a menu at x 0 goes to -1080 in LTR.
        // Repeated calls keep adding the shift.
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoarding)
            for (int i = 0; i < menus.Length; i++)
            {
                if (TextsHolder._instance.RTL)
                    menus[i].localPosition = new Vector3(menus[i].localPosition.x + canvas.sizeDelta.x, menus[i].localPosition.y, menus[i].localPosition.z);
                else
                    menus[i].localPosition = new Vector3(menus[i].localPosition.x - canvas.sizeDelta.x, menus[i].localPosition.y, menus[i].localPosition.z);
            }
    }

    public void SwitchToReset(bool val)
    {
        mail_field.text = string.Empty;
        rtl_mail_field.text = string.Empty;
        // Passing true re-enables the buttons. Passing false leaves them as they are, so after a
        // successful send they stay disabled.
        if (val)
        {
            for (int i = 0; i < buttons_interact.Length; i++)
            {
                buttons_interact[i].interactable = true;
            }
        }

        if (!TextsHolder._instance.RTL)
        {
            // The reset panel is toggled only once the login panel has slid out to startPos; then
            // the panel slides back to 0.
            login_SidePanel.DOLocalMoveX(startPos, speedTransform).OnComplete(() =>
            {
                resetPass_SidePanel.SetActive(val);
                login_SidePanel.DOLocalMoveX(0, speedTransform);
            });
        }
        else
        {
            rtl_login_SidePanel.DOLocalMoveX(startPos, speedTransform).OnComplete(() =>
            {
                rtl_ResetPass_SidePanel.SetActive(val);
                rtl_login_SidePanel.DOLocalMoveX(0, speedTransform);
            });
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void SetMail()
    {
        // Copies the text of the field for the current direction. ISendMail posts whatever this
        // last stored, so it must run before SendMail.
        if (!TextsHolder._instance.RTL)
        {
            mail_string = mail_field.text;
        }
        else
        {
            mail_string = rtl_mail_field.text;
        }
    }

    public void SendMail()
    {
        // Disabled to stop repeat sends; the coroutine re-enables them on each failure path.
        for (int i = 0; i < buttons_interact.Length; i++)
        {
            buttons_interact[i].interactable = false;
        }

        StartCoroutine(ISendMail());
    }

    IEnumerator ISendMail()
    {
        WWWForm f = new WWWForm();

        f.AddField("email", mail_string);

        // The form's own headers dictionary gets the two extra server entries; Dictionary.Add
        // throws if either key is already present.
        Dictionary<string, string> d = f.headers;

        d.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        d.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] data = f.data;


        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.resetPassword, data, d);
        // Execution resumes here only after the request has finished.
        yield return www;



        // A reply counts only when there is no transport error and the body is non-empty; anything
        // else takes the connection-check branch.
        if (www.error == null && !string.IsNullOrEmpty(www.text) && www.text != null)
        {
            ReserPassData rpd = JsonUtility.FromJson<ReserPassData>(www.text);
            if (!rpd.success)
            {
                // Messages are matched as exact strings, so any other wording only logs and
                // re-enables the buttons.
                if (rpd.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                for (int i = 0; i < buttons_interact.Length; i++)
                {
                    buttons_interact[i].interactable = true;
                }

                if (rpd.message == "User with such email didn't exist")
                {
                    AlertsSingleton._instance.ResetPassword_PopUp_Show(TextsHolder._instance.GetTextForKey("res_pass_pop_title2"));
                }
                else if (rpd.message == "Validation error. Please sent the email")
                {
                    AlertsSingleton._instance.ResetPassword_PopUp_Show(TextsHolder._instance.GetTextForKey("res_pass_pop_title3"));
                }

                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                // Returns from the reset panel to the login panel before showing the confirmation
                // popup.
                SwitchToReset(false);
                AlertsSingleton._instance.ResetPassword_PopUp_Show(TextsHolder._instance.GetTextForKey("res_pass_pop_title1"));
            }
        }
        else
        {
            Debug.Log("[SpawnAndControll] getAllChilds error");
            CheckConnection.instance.CheckInternetConnection();
            for (int i = 0; i < buttons_interact.Length; i++)
            {
                buttons_interact[i].interactable = true;
            }
        }
    }
}
