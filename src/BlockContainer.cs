/*
 * Makes a group of child blocks draggable as one piece that follows the mouse while dragged, sized
 * from the frames of its children. A drag start marks this container as the selected one among all
 * containers and records its resting place, but only on the first drag. When the shared Calculator
 * raises its wrong-answer event, every container hears it and plays the mistake sound. Only the
 * selected, non-dragged one that has moved away then slides back to its recorded place.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class BlockContainer : MonoBehaviour, IEndDragHandler, IEventSystemHandler, IDragHandler, IBeginDragHandler
{
    /// <summary>
    /// Filled in Start after a short delay, so it is empty until then and OnBeginDrag clears no
    /// other selections.
    /// </summary>
    public List<BlockContainer> BlockContainers = new List<BlockContainer>();
    [SerializeField]
    Vector3 myPlace;
    public int myValue;
    public float lan;
    public float sizeY;
    public bool inDrag;
    Calculator calculator;
    public bool isSleceted;
    /// <summary>
    /// Subscribes in Awake, so a Calculator must already exist in the scene.
    /// </summary>
    private void Awake()
    {
        calculator = FindObjectOfType<Calculator>();
        calculator.wrongAnswer += WrongAnswer;
    }


    void WrongAnswer()
    {
        StartCoroutine(GoBackToMyPlace());
    }

    /// <summary>
    /// Returns only when the piece is more than 10 units away, has a recorded place, is not being
    /// dragged and is selected. It lerps a tenth-per-second-scaled step each frame until within 1
    /// unit, giving up after one second.
    /// </summary>
    IEnumerator GoBackToMyPlace()
    {
        SoundManager.instance.PlayMistake();

        if (Vector3.Distance(transform.position, myPlace) < 10)
        {
            yield break;
        }

        if (myPlace == Vector3.zero)
        {
            yield break;
        }

        if (inDrag)
        {
            yield break;
        }

        if (isSleceted)
        {
            float timer = 0;
            while (Vector3.Distance(transform.position, myPlace) > 1f)
            {
                timer += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(transform.localPosition, myPlace, Time.deltaTime * 10);
                yield return null;
                if (timer > 1)
                {
                    yield break;
                }
            }
        }
            yield break;
    }

    public void SetMyValue(int val)
    {
        myValue = val;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        BlockContainers = FindObjectsOfType<BlockContainer>().ToList<BlockContainer>();
        for (int i = 0; i < transform.childCount; i++)
        {
            // Widths add up across children while the height keeps the last child's value; e.g.
            // three frames 0.5 wide give lan 1.5 and a 151.5-wide rect with a 150-wide collider.
            lan += transform.GetChild(i).GetComponent<Block>().frame.sprite.bounds.size.x;
            sizeY = transform.GetChild(i).GetComponent<Block>().frame.sprite.bounds.size.y;
        }
        GetComponent<RectTransform>().sizeDelta = new Vector2(lan * 101, sizeY * 101);
        GetComponent<BoxCollider2D>().size = new Vector2(lan * 100, sizeY * 100);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        inDrag = false;
        SoundManager.instance.PlayPutDown();

    }

    private void Update()
    {
        if(inDrag == false)
        {
            return;
        }
        // Following happens here rather than in OnDrag; a z of 10 sets how far in front of the
        // main camera the screen point is placed.
        var currentPos = Input.mousePosition;
        currentPos.z = 10;
        transform.position = Camera.main.ScreenToWorldPoint(currentPos);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The select sound plays only on the first OnDrag call of a drag, since inDrag stays true
        // until OnEndDrag.
        if (inDrag == false)
        {
            SoundManager.instance.PlaySelect();
        }
        inDrag = true;

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        foreach (var blockContainer in BlockContainers)
        {
            blockContainer.isSleceted = false;
        }
        isSleceted = true;

        if (myPlace != Vector3.zero)
        {
            return;
        }
        SoundManager.instance.PlaySelect();
        myPlace = transform.localPosition;

    }
}
