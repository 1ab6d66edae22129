/*
 * Both methods only deactivate this object, whatever bool value they receive.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Notification_PopUp : MonoBehaviour
{
    public Transform popUp;
    public Image fade;

    int startValue = 550;
    int endValue;

    public void ShowPopUp(bool val)
    {
        gameObject.SetActive(false);
    }

    public void AcceptNotifications(bool val)
    {
        ShowPopUp(false);
    }
}
