/*
 * Represents one placed map piece and copies its template stations into the scene for it.
 * putStations starts a coroutine that clones the stations once and shifts them along x by eight
 * piece widths per round. It then registers the clones in the shared PathMapLogic list and has
 * PathMapLogic close and reset all stations. For the last piece of a batch, it also positions on
 * the current station. A child change past station 180 replays this two seconds later without
 * moving. Get sends a GET request with the server header pairs and logs the reply.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class MapPart : MonoBehaviour
{
    public List<Station> Stations = new List<Station>();
    public List<Station> NewStations = new List<Station>();
    public Color color;
    public PathMapLogic pathMapLogic;
    public Transform StationsTransform;
    private List<LockAnimationController> lockAnimationControllers =  new List<LockAnimationController>();


    private void Awake()
    {
        pathMapLogic = FindObjectOfType<PathMapLogic>();

        // Without the SpawnAndControll singleton, the piece never hears about child changes.
        if (SpawnAndControll.S == null)
            return;

        SpawnAndControll.S.onChildChanged += OnChildChanged;
    }

    private void OnChildChanged()
    {
        // The delayed relock needs both the child's stored station and the logic's current station
        // to be past 180.
        if (ChildData.stationNo > 180 && pathMapLogic.curStationNo > 180)
        {        
            // Invoke finds the method by its name string, so renaming lockAllS would stop this
            // call.
            Invoke("lockAllS",2f);
        }
    }

    void lockAllS()
    {
        // Round 1 with no move: because NewStations already holds the clones, stations are only
        // re-registered and reset.
        putStations(1, true, false);
    }

    public void putStations(float round, bool LastToSpown, bool needToMove = true)
    {
        StartCoroutine(StartCtareStiosn(round, LastToSpown, needToMove));
    }

    IEnumerator StartCtareStiosn(float round, bool LastToSpown, bool needToMove)
    {
        float x;

        Bounds bounds = GetComponent<SpriteRenderer>().sprite.bounds;
        x = bounds.size.x;

        // Clones are made only on the first run; later calls reuse NewStations.
        if (NewStations.Count == 0)
        {
            foreach (Station s in Stations)
            {
                Station tmp = Instantiate(s, StationsTransform);
                // Example: a piece 3 units wide in round 2 shifts its clones by 3 * 8 * 2 = 48
                // units.
                tmp.transform.position += new Vector3(x * 8 * round, 0, 0);
                tmp.name = tmp.stationNo.ToString();
                if (!NewStations.Contains(tmp))
                    NewStations.Add(tmp);
            }
        }

        foreach (Station s in NewStations)
        {
            // The Contains check stops the same clone from being registered twice when the
            // coroutine runs again.
            if (!pathMapLogic.stations.Contains(s))
            {
                s.PopulatePath();
                pathMapLogic.stations.Add(s);
            }
        }

        pathMapLogic.CloseAllStations();
        pathMapLogic.SetStiosnNew();

        if (LastToSpown)
        {
            pathMapLogic.GetStationCoroutineNew(needToMove);
        }

        yield return new WaitForSeconds(1);


    }

    private void OnDestroy()
    {
        // Removes the handler so the singleton no longer calls into a destroyed piece.
        if (SpawnAndControll.S != null)
        {
            SpawnAndControll.S.onChildChanged -= OnChildChanged;
        }
    }

    IEnumerator Get(string uri)
    {
        WWWForm form = new WWWForm();
        UnityWebRequest webRequest = UnityWebRequest.Get(uri);
        webRequest.SetRequestHeader(ServerData.Instance.key1, ServerData.Instance.value1);
        webRequest.SetRequestHeader(ServerData.Instance.key2, ServerData.Instance.value2);
        yield return webRequest.SendWebRequest();

        if (webRequest.isNetworkError)
        {
            Debug.Log("eror");
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
        }
    }
}
