/*
 * Lays map pieces end to end to the right and keeps their stations and locks in step with the
 * child's progress. SetMap works out how many two-piece rounds the child's station number needs
 * and calls SetPiece for the ones not yet in maps. SetPiece clones the next template from map,
 * cycling through the array, and places it one sprite width after lastMap. It then hands the
 * template's stations to the new MapPart, adds 180 to lock and key station numbers, raises
 * onSpownMap and refreshes locks. Update adds a piece when the camera anchor passes lastMap and
 * disables pieces more than 50 units away. A child change rebuilds the map and refreshes locks
 * eight seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapSpawner : MonoBehaviour
{
    public Map[] map;
    public Transform camAnchor, lastMap, stationTransform;
    public List<Transform> maps = new List<Transform>();
    public List<Vector3> loc = new List<Vector3>();
    public int index;
    public PathMapLogic pathMapLogic;
    public SpawnAndControll _spawnAndControll;
    public Action<Vector3, float, Color> onSpownMap;
    public List<Station> key = new List<Station>();
    GameObject[] lockObjs;
    public List<LockAnimationController> nlockObjs;

    private int counter;

    public void SetMap()
    {
        // (stationNo - 180) / 20 is integer division before the 0.5 is added. Station 200 gives
        // ceil(1.5) = 2 rounds, 219 also gives 2, and 220 gives 3. Station 170 truncates to 0 and
        // gives 1; station 150 gives ceil(-0.5) = 0.
        double maths = Math.Ceiling(((ChildData.stationNo - 180) / 20) + 0.5f);

        // Each round places two pieces; rounds already placed are kept, so only the missing ones are
        // added.
        for (int i = maps.Count / 2; i < maths; i++)
        {
            bool lastToSpown;
            // Only the second piece of the final round is flagged, so only that piece asks
            // PathMapLogic to position on the current station.
            if (i == maths - 1)
            {
                lastToSpown = true;
            }
            else
            {
                lastToSpown = false;
            }
            SetPiece();
            SetPiece(lastToSpown);
        }
    }


    IEnumerator UnlockStation(List<LockAnimationController> lockObjs = null)
    {
        nlockObjs = new List<LockAnimationController>();

        // Gathers every lock currently in the scene.
        nlockObjs = FindObjectsOfType<LockAnimationController>().ToList();

        yield return new WaitForSeconds(0.2f);

        // Waits 0.2 s before locking all animations, then a further 0.5 s before the per-lock
        // pass.
        pathMapLogic.LockAllAnimations();

        yield return new WaitForSeconds(0.5f);

        foreach (LockAnimationController item in nlockObjs)
        {
            // A lock opens when its number minus one is below the child's station. With the child
            // at station 200, locks up to 200 open and lock 201 is reset.
            if (item.stationNo - 1 < ChildData.stationNo)
                item.OpenLockSilently();
            else
            {
                item.ResetLock();
            }
        }
    }



    private void OnDestroy()
    {
        if (_spawnAndControll != null)
        {
            _spawnAndControll.onChildChanged -= OnChildChanged;
        }
    }

    void OnChildChanged()
    {
        SetMap();
        // The lock refresh is invoked by name and runs eight seconds after the rebuild.
        Invoke("DoUnlock", 8f);
    }

    public void DoUnlock()
    {
        StartCoroutine(UnlockStation(null));
    }

    private void Awake()
    {
        // The first build runs before subscribing, so it happens without a change event.
        SetMap();

        _spawnAndControll = SpawnAndControll.S;
        if (_spawnAndControll != null)
        {
            _spawnAndControll.onChildChanged += OnChildChanged;
        }
    }

    void SetPiece(bool lastToSpown = false)
    {
        int round = 1;

        // counter / 8 is integer division, so pieces 0 to 7 get round 1, pieces 8 to 15 get round
        // 2, and so on.
        round = Mathf.FloorToInt(counter / 8 + 1);
        Debug.Log(round.ToString() + "round");

        float x;

        Bounds bounds = lastMap.GetComponent<SpriteRenderer>().sprite.bounds;
        x = bounds.size.x;

        // If a piece already sits one width to the right of lastMap, nothing is added.
        if (loc.Contains(lastMap.position + new Vector3(x, 0, 0)))
        {
            return;
        }

        foreach (Station s in map[index].Stations)
        {
            key.Add(s);
        }

        foreach (Station s in key)
        {
            if (s.keyStation)
            {
                // Key station numbers are stored offset by 180.
                MainConfig.Instance.keyStations.Add(s.stationNo + 180);
            }
        }

        Transform tmp = Instantiate(map[index].mapParts);
        List<LockAnimationController> tmp1 = new List<LockAnimationController>();

        // Reads the locks under the spawner's own hierarchy, not under the new piece.
        tmp1 = GetComponentsInChildren<LockAnimationController>().ToList();
        if(tmp1!=null)
        {
            foreach (LockAnimationController item in tmp1)
            {
                item.stationNo += 180;
            }
        }

        // Example: lastMap at x = 10 with a 20-unit sprite puts the new piece at x = 30.
        tmp.position = lastMap.position + new Vector3(x, 0, 0);
        lastMap = tmp;

        maps.Add(tmp);
        loc.Add(tmp.position);

        List<Station> NewList = new List<Station>();

        MapPart mapPart = tmp.GetComponent<MapPart>();

        mapPart.StationsTransform = stationTransform;

        foreach (Station s in map[index].Stations)
        {
            mapPart.Stations.Add(s);
            if (s.keyStation)
            {
                MainConfig.Instance.keyStations.Add(s.stationNo + 180);
            }
        }

        mapPart.putStations(round, lastToSpown);

        foreach (Station s in NewList)
        {
            map[index].Stations.Add(s);
        }

        List<LockAnimationController> tmp2 = new List<LockAnimationController>();
        tmp2 = tmp.GetComponentsInChildren<LockAnimationController>().ToList();

        foreach (LockAnimationController item in tmp2)
        {
            item.stationNo += 180;
        }

        bounds = tmp.GetComponent<SpriteRenderer>().sprite.bounds;
        float treshhold = bounds.size.x;
        // Listeners receive the piece position, its sprite width and the template color.
        onSpownMap?.Invoke(tmp.position, treshhold, map[index].color);
        StartCoroutine(UnlockStation(tmp2));

        index++; //Add Map from list
        counter++;

        // Templates cycle: after the last one, index wraps back to the first.
        if (index >= map.Length)
        {
            index = 0;
        }
    }

    private void Update()
    {
        // Once the camera anchor passes the last piece's origin, another piece is added and
        // flagged as last.
        if (lastMap.position.x < camAnchor.position.x)
        {
            SetPiece(true);
        }

        foreach (Transform m in maps)
        {
            // Every frame, pieces farther than 50 units from the anchor are deactivated and nearer
            // ones are re-enabled.
            if (Vector3.Distance(m.position, camAnchor.position) > 50)
            {
                m.gameObject.SetActive(false);
            }
            else
            {
                m.gameObject.SetActive(true);
            }
        }
    }
}
