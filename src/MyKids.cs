/*
 * Lists a parent's children as prefab instances under a scroll content, built from a server "list"
 * request. It keeps two parallel lists, with each index in the data list and in the spawned-object
 * list referring to the same child, and ResetChild relies on that. The server reply also sets
 * whether a new child can be added and the current count, which AddKid uses to either open the
 * creation section or show the limit popup. Other code reaches the component through the static
 * instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;

public class MyKids : MonoBehaviour
{
    /// <summary>
    /// The static instance is set in Awake, so the most recently awakened component is the one
    /// stored.
    /// </summary>
    public static MyKids instance;

    public GameObject childPrefab;
    public RectTransform content;
    public RectTransform newKid;
    /// <summary>
    /// The spawned prefabs are kept in the same order as childs.
    /// </summary>
    List<GameObject> childHold;
    public bool editMode;
    List<GetAllChilds.ChildsArr> childs;
    private bool canAdd;
    private int kidsCount;
    public RectTransform viewport;
    void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// The add button stays disabled until the list request succeeds. Edit mode is reset and the
    /// prefabs are rebuilt.
    /// </summary>
    void OnEnable()
    {
        newKid.GetComponent<Button>().interactable = false;
        editMode = false;
        StartCoroutine(GetChildsInfo(false));
    }

    /// <summary>
    /// The matching entry is removed from both lists at the same index. If it was the active child,
    /// ChildData switches to the first remaining child and marks that prefab as selected. With no
    /// children left, ChildData is reset to defaults with station 1. In both cases StatsBar is told
    /// to switch.
    /// </summary>
    public void ResetChild(int id)
    {
        for (int i = 0; i < childs.Count; i++)
        {
            if (childs[i].id == id)
            {
                Destroy(childHold[i].gameObject);
                childHold.RemoveAt(i);
                childs.RemoveAt(i);
                break;
            }
        }

        if (id == ChildData.childId)
        {
            if (childs.Count >= 1)
            {
                ChildData.avatarId = childs[0].avatar_id;
                ChildData.childId = childs[0].id;
                ChildData.childName = childs[0].name;
                ChildData.stationNo = childs[0].current_station;
                ChildData.crownsNo = childs[0].crowns;
                ChildData.tempCrownsNo = childs[0].crowns;
                childHold[0].GetComponent<ChildPrefab>().SetChildData(childs[0].id, childs[0].name, childs[0].avatar_id, true);
            }
            else
            {
                ChildData.avatarId = 0;
                ChildData.childId = 0;
                ChildData.childName = string.Empty;
                ChildData.stationNo = 1;
                ChildData.crownsNo = 0;
                ChildData.tempCrownsNo = 0;
            }
            StatsBar.instance.SwitchChild();
        }
    }

    /// <summary>
    /// UserData.childsArr is parsed (GetChildsInfo stores it just before calling here), the scroll
    /// is reset and the old prefabs are destroyed. One prefab is spawned per child, with the one
    /// matching ChildData.childId marked as selected. The add button is moved to the end so it
    /// always follows the children.
    /// </summary>
    void SpawnKids()
    {
        GetAllChilds myJson = JsonUtility.FromJson<GetAllChilds>(UserData.childsArr);
        content.anchoredPosition = Vector2.zero;

        if (childHold != null)
        {
            for (int i = 0; i < childHold.Count; i++)
            {
                Destroy(childHold[i].gameObject);
            }
        }
        
        childHold = new List<GameObject>();

        for (int i = 0; i < myJson.childs.Length; i++)
        {
            GameObject temp = Instantiate(childPrefab, content);
            temp.transform.localScale = Vector3.one;
            if (ChildData.childId == myJson.childs[i].id)
            {
                temp.GetComponent<ChildPrefab>().SetChildData(myJson.childs[i].id, myJson.childs[i].name, myJson.childs[i].avatar_id, true);
            }
            else
            {
                temp.GetComponent<ChildPrefab>().SetChildData(myJson.childs[i].id, myJson.childs[i].name, myJson.childs[i].avatar_id, false);
            }
            childHold.Add(temp);
        }
        newKid.GetComponent<Button>().interactable = true;
        newKid.SetAsLastSibling();
    }

    public void CheckChildsCount()
    {
        StartCoroutine(GetChildsInfo(true));
    }

    /// <summary>
    /// Both branches store the raw JSON, the child list, the add permission and the count. Only the
    /// non-delete path rebuilds the prefabs, so onDelete refreshes the data while leaving the
    /// spawned objects as they are.
    /// </summary>
    IEnumerator GetChildsInfo(bool onDelete)
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "list");
        form.AddField("parent_id", UserData.userId);

        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;
        WWW childsListReq = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);

        yield return childsListReq;

        if (childsListReq.error != null ||
            string.IsNullOrEmpty(childsListReq.text))
        {
            Debug.Log("[MyKids] GetChildsInfo error");
            CheckConnection.instance.CheckInternetConnection();
            yield break;
        }
        else
        {
            GetAllChilds myJson = JsonUtility.FromJson<GetAllChilds>(childsListReq.text);

            if (!myJson.success)
            {
                if(myJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"));
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                if (!onDelete)
                {
                    UserData.childsArr = childsListReq.text;
                    childs = new List<GetAllChilds.ChildsArr>(myJson.childs);
                    canAdd = myJson.can_add_new_kid;
                    kidsCount = myJson.count;
                    SpawnKids();
                }
                else
                {
                    UserData.childsArr = childsListReq.text;
                    childs = new List<GetAllChilds.ChildsArr>(myJson.childs);
                    canAdd = myJson.can_add_new_kid;
                    kidsCount = myJson.count;
                }
                newKid.GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Each call flips the mode and pushes it to every live prefab. Null entries are skipped.
    /// </summary>
    public void ActivateEditMode()
    {

        editMode = !editMode;
        if (childHold != null)
        {
            for (int i = 0; i < childHold.Count; i++)
            {
                if (childHold[i] != null)
                {
                    childHold[i].GetComponent<ChildPrefab>().ActivateEdit(editMode);
                }
            }
        }
    }

    /// <summary>
    /// When the server allows another child, the new-child flag is set and the controller switches
    /// to section 4. Otherwise the limit popup shows the current count.
    /// </summary>
    public void AddKid()
    {
        if (canAdd)
        {
            Curriculum.isNewChild = true;
            ParentZone_Controller._instance.ChangeSection(4);
        }
        else
        {
            AlertsSingleton._instance.KidsLimit_PopUp_Show(kidsCount);
        }
    }

}
