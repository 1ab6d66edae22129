/*
 * Keeps one avatar sprite on the map, reachable through a static instance, and moves it between
 * stations with DOTween. A move either tweens straight to a point or follows a station's stored
 * path. In every branch the station sonar is placed on the target once the avatar arrives or is
 * already there. The station last reached is kept so GoStation can forward to it.
 */
using DG.Tweening;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.Networking;
using System.Linq;

public class AvatarMarker : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no marker exists.
    /// </summary>
    public static AvatarMarker _instance;
    public SpriteRenderer avatarSprite;

    private Transform trans;
    public float pathDuration = 2f;

    public Station avatarStation;


    private void Awake()
    {
        _instance = this;

        trans = GetComponent<Transform>();
        // The sprite comes from the avatar id stored in ChildData at the moment the marker is
        // created.
        SetAvatar(ChildData.avatarId);
    }
    void OnDestroy()
    {
        _instance = null;
    }

    public void SetAvatar(int avatarID)
    {
        avatarSprite.sprite = Resources.Load<Sprite>("Avatars/Avatar" + avatarID);

        // Three avatar ids get their own scale; every other id uses the default of about 0.677.
        if (avatarID == 9)
        {
             avatarSprite.transform.localScale = new Vector3(0.51f, 0.51f, 0.51f);
        }
        else
        if (avatarID == 18)
        {
             avatarSprite.transform.localScale = new Vector3(0.53f, 0.53f, 0.53f); 
        }
        else
        if (avatarID == 22)
        {
             avatarSprite.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        else
        {
            avatarSprite.transform.localScale = new Vector3(0.6772701f, 0.6772701f, 0.6772701f);
        }
    }

    public void SetPosition(Vector3 newPos)
    {
        // Keeps the current z so the marker's draw depth is never taken from the target.
        trans.position = new Vector3(newPos.x, newPos.y, trans.position.z);
    }

    public void SetPositionAnimated (Vector3 newPos, Station curStation)
    {
        avatarStation = curStation;
        // Vector3 != uses Unity's approximate equality, so a nearly equal target skips the tween
        // and moves the sonar at once.
        if (newPos != trans.position)
        {
            newPos = new Vector3(newPos.x, newPos.y, trans.position.z);
            trans.DOMove(newPos, 1f, false).SetEase(Ease.InOutSine).OnComplete(() => StationSonar._instance.SetPosition(newPos));
        }
        else
        {
            StationSonar._instance.SetPosition(newPos);
        }
    }

    public void AnimateAlongThePath(Station curStation)
    {
        // Choosing the same station again only re-places the sonar.
        if (avatarStation == curStation)
        {
            StationSonar._instance.SetPosition(curStation.transform.position);
            return;
        }

        avatarStation = curStation;

        // Only x and y are compared, because z is kept separate for depth.
        if (trans.position.x == curStation.transform.position.x && trans.position.y == curStation.transform.position.y)
        {
            StationSonar._instance.SetPosition(curStation.transform.position);
            return;
        }

        // Follows the station's path points as a Catmull-Rom curve over pathDuration seconds; the
        // sonar moves only when the path completes.
        trans.DOPath(curStation.path.ToArray(), pathDuration, PathType.CatmullRom, PathMode.TopDown2D, 10, Color.red).OnComplete(() => StationSonar._instance.SetPosition(curStation.transform.position));
}

    public void GoStation ()
    {
        // Does nothing until one of the move methods has set a station.
        if (avatarStation == null)
        {
            return;
        }
        avatarStation.GoStation();
    }

}
