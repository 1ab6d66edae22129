/*
 * Builds one child row in a parent's list of children. SetChildData fills the name, the avatar and
 * the "playing" marker, and keeps the child id that ViewProgress and the delete request use.
 * ActivateEdit swaps the view-progress button for the delete button. DeleteChild disables the
 * MyKids new-kid button, then posts a delete form; only a successful reply makes MyKids drop the
 * child and recheck the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChildPrefab : MonoBehaviour {

    public GameObject activePlayer_img;
    public Text child_name;
    public Image avatar;

    public GameObject viewProg;
    public GameObject delete;

    int childId;

    public void SetChildData(int _childId, string _name, int _avatar, bool _isPlaying)
    {
        childId = _childId;
        child_name.text = _name;
        // The avatar number is appended to the path, so 3 loads "Avatars/Avatar3"; Resources.Load
        // returns null when no such sprite exists.
        avatar.sprite = Resources.Load<Sprite>("Avatars/Avatar" + _avatar);

        activePlayer_img.SetActive(_isPlaying);
    }

    public void ViewProgress()
    {
        // The id is stored on the statistics section before switching, so it is already set when
        // section 3 is shown.
        ParentZone_Controller._instance.kidStatistics.idKid = childId;
        ParentZone_Controller._instance.ChangeSection(3);
    }

    public void DeleteChild()
    {        
        StartCoroutine(IDeleteChild());
        // The new-kid button stays disabled from the moment the request starts, whatever the
        // reply.
        MyKids.instance.newKid.GetComponent<Button>().interactable = false;
    }
    /// <summary>
    /// true shows only the delete button, false shows only the view-progress button.
    /// </summary>
    public void ActivateEdit(bool val)
    {
        viewProg.SetActive(!val);
        delete.SetActive(val);
    }


    IEnumerator IDeleteChild()
    {
        WWWForm form1 = new WWWForm();
        form1.AddField("method", "delete");
        form1.AddField("child_id", childId);

        Dictionary<string, string> headers = form1.headers;
        // The extra headers are added to the form's own header dictionary; Dictionary.Add throws
        // if a key is already present.
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form1.data;

        WWW www1 = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);
        yield return www1;

        // A transport error or an empty body both count as failure and trigger a connection check,
        // leaving the list unchanged.
        if (www1.error != null || string.IsNullOrEmpty(www1.text))
        {
            Debug.Log("[ChildPrefab] IDeleteChild error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            SolrevexAuth ad = JsonUtility.FromJson<SolrevexAuth>(www1.text);
            
            if (!ad.success)
            {
                // A "user blocked" message also shows the block popup, and yield break keeps the
                // child in the list.
                if (ad.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }

                Debug.Log("[ChildPrefab] not success");
                yield break;
            }
            
            Debug.Log("[ChildPrefab] success");

            // The child is removed first, so the count check that follows sees the list without
            // it.
            MyKids.instance.ResetChild(childId);

            MyKids.instance.CheckChildsCount();
        }
    }
}
