/*
 * A selectable carousel entry that shows an avatar, a name and a status, keeps its index and
 * owner, and on tap asks that owner to centre it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildElement : MonoBehaviour
{

    public Image avatar;
    public Text childName;
    public Text childStatus;
    public string child_name;
    public string status;

    int id;
    SpawnAndControll spawnControll;


    /// <summary>
    /// Sets only the owner and index, so status and child_name keep whatever values they already
    /// have; SetButton treats an empty status as the create-new entry.
    /// </summary>
    public void BuildCreateNewChild(SpawnAndControll _spawnControll, int _id)
    {

        spawnControll = _spawnControll;
        id = _id;
    }

    public void BuildChildElement(Sprite _avatar, string _childName, string _childStatus, SpawnAndControll _spawnControll, int _id)
    {
        avatar.sprite = _avatar;
        childName.text = _childName;
        childStatus.text = _childStatus;
        child_name = _childName;
        status = _childStatus;


        spawnControll = _spawnControll;
        id = _id;
    }

    public void SwitchChild()
    {
        spawnControll.AnimBtToCenter(id);
    }
}
