/*
 * Moves a cloud cover that sits past the camera's right edge and reacts to drags. Its rest
 * position is rebuilt from the side camera's RefXMax in three cases: in Awake, when the map
 * spawner reports a new map piece, and on each frame once two seconds have passed since a drag
 * began or ended. While a drag lasts, each child cloud eases toward local x = -5; when no drag is
 * active, they ease back to the origin. Once a second, a ray from the screen center records the
 * collider it hits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Lean.Touch;

public class Clouds : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public Transform CloudTransform;
    Vector3 pos;
    Vector3 newPos;
    /// <summary>
    /// Distance beyond RefXMax for the rest position; newPos is always kept two units left of it.
    /// </summary>
    public float moveAmmount = 12f;
    public bool onDrag;
    MapSpawner mapSpawner;
    public LeanSideCamera2D leanSideCamera2D;
    bool inIdle;
    public Transform[] cloud;
    Transform _transform;
    float timer;

    float timerForColor;

    void Awake()
    {
        leanSideCamera2D = FindObjectOfType<LeanSideCamera2D>();
        mapSpawner = FindObjectOfType<MapSpawner>();
        CloudTransform = transform;
        // pos starts at zero, so y and z stay 0 here and in every later rebuild.
        pos = new Vector3(leanSideCamera2D.RefXMax + moveAmmount, pos.y, pos.z);
        newPos = new Vector3(pos.x - 2, pos.y, pos.z);
    }

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means a disabled cloud ignores
        // new pieces.
        mapSpawner.onSpownMap += OnSpownMap;
    }

    void OnDisable()
    {
        mapSpawner.onSpownMap -= OnSpownMap;
    }

    public void Rays()
    {

        RaycastHit hit;
        int screenW = Screen.width / 2;
        int screenH = Screen.height / 2;
        Ray ray = Camera.main.ScreenPointToRay(new Vector2(screenW, screenH));

        if (Physics.Raycast(ray, out hit, 100f))
        {
            if(_transform != hit.collider.gameObject.transform)
            {
                _transform = hit.collider.gameObject.transform;
            }
        }
        else
        {
            Debug.Log("Did not Hit");
        }
    }

    void OnSpownMap(Vector3 newPos , float size , Color color)
    {
        // Uses a fixed offset of 8 instead of moveAmmount; the next rebuild in Update switches
        // back to moveAmmount.
        CloudTransform.position = new Vector3(leanSideCamera2D.RefXMax + 8, pos.y, pos.z);
        Debug.Log(leanSideCamera2D.RefXMax);
        pos = new Vector3(leanSideCamera2D.RefXMax + 8, pos.y, pos.z);
        newPos = new Vector3(pos.x - 2, pos.y, pos.z);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag = true;

        foreach (var item in cloud)
        {
            // The lerp factor is frame time times a random integer from 1 to 4, since the int
            // overload of Random.Range excludes its upper bound. At 60 fps that is roughly 0.017
            // to 0.067 per frame.
            item.localPosition = Vector3.LerpUnclamped(item.localPosition, new Vector3(-5, 0, 0), Time.deltaTime * Random.Range(1, 5));
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Resetting the timer pauses the per-frame snap in Update for two seconds.
        timer = 0;
        inIdle = true;
        onDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        timer = 0;
        // Moves only one small step toward pos, about 8% at 60 fps; the full snap comes from
        // Update two seconds later.
        CloudTransform.position = Vector3.LerpUnclamped(CloudTransform.position, pos, Time.deltaTime * 5);
        onDrag = false;
    }

    void Update()
    {
        // Past two seconds, the cloud is snapped to its rest position every frame until the next
        // drag resets the timer.
        if (timer > 2)
        {
            pos = new Vector3(leanSideCamera2D.RefXMax + moveAmmount, pos.y, pos.z);
            CloudTransform.position = pos;
            newPos = new Vector3(pos.x - 2, pos.y, pos.z);
        }
        else
        {
            timer += Time.deltaTime;
        }

        timerForColor += Time.deltaTime;

        // Casts about once a second rather than every frame.
        if(timerForColor > 1)
        {
            Rays();
            timerForColor = 0f;
        }

        if (!onDrag)
        {
            foreach (var item in cloud)
            {
                item.localPosition = Vector3.LerpUnclamped(item.localPosition, new Vector3(0, 0, 0), Time.deltaTime * Random.Range(1, 5));
            }
        }
    }
}
