/*
 * Lets one letter tile be dragged across the canvas and dropped onto the puzzle's grid cells. The
 * puzzle logic feeds it its letter, every cell position and the canvas scale through SetValues,
 * and later its resting position through SetStartPos. On release it checks the cells in order. A
 * cell close enough decides the outcome: a correct letter fills that cell and hides the tile. A
 * wrong one sends it back, switches the hint on and loses a star. A drop near no cell only sends
 * it back and switches the hint on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;


public class WordBlock : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Text valueText;
    /// <summary>
    /// World positions of all grid cells, indexed like the puzzle's letters, so a match index maps
    /// straight to a cell.
    /// </summary>
    private Vector3[] targetPos;
    /// <summary>
    /// Same as the shown letter; compared against the cell's letter by CheckIfPosTrue.
    /// </summary>
    private string id;
    private float speed = 0.5f;
    private float canvasScale;
    private RectTransform objectRect;
    /// <summary>
    /// Local position the tile tweens back to after a failed drop; set once its spawn animation
    /// target is chosen.
    /// </summary>
    private Vector3 startPos;
    WordsPuzzleLogic puzzleLogic;
    private float scaleOffcet;

    private void Awake()
    {
        objectRect = gameObject.GetComponent<RectTransform>();
        puzzleLogic = FindObjectOfType<WordsPuzzleLogic>();
    }

	void Start () 
	{
		// Shrunk tiles get a larger distance multiplier, e.g. a scale of 0.5 gives 1.5, so the
		// drop radius effectively tightens; tiles at scale 1 or more use 1.
		if(transform.localScale.x < 1)
        {
            scaleOffcet = transform.localScale.x + 1;
        }else
        {
            scaleOffcet = 1;
        }
	}


    public void SetValues(string _textValue, Vector3[] _targetPos, float _canvasScale)
    {
        valueText.text = _textValue;
        targetPos = _targetPos;
        id = _textValue;
        canvasScale = _canvasScale;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SoundManager.instance.PlaySelect();
        // Moving to the last sibling draws the dragged tile above the others.
        transform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        if (objectRect == null)
        {
            return;
        }


        // Converts the pointer to a world point on the tile's own rect plane so the tile sits
        // under the pointer.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(objectRect, data.position, data.pressEventCamera, out Vector3 globalMousePos);
        transform.position = globalMousePos;

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SoundManager.instance.PlayPutDown();

        for (int i=0; i< targetPos.Length; i++)
        {
            // The threshold scales with the canvas; with canvasScale 0.5 the scaled distance must
            // be under 75. Only the first cell within range is considered.
            if (Vector3.Distance(transform.position, targetPos[i])*scaleOffcet < 150 * canvasScale)
            {
                if (puzzleLogic.CheckIfPosTrue(i, id))
                {
                    puzzleLogic.ShowGridElement(i, id);
                    gameObject.SetActive(false);
                    puzzleLogic.DeactivateHint();
                    return;
                }
                else
                {
                    // The last question plays a different mistake sound from earlier ones.
                    if(puzzleLogic.indexOfQuestion < puzzleLogic.gameData.questions.Length - 1)
                    {
                        SoundManager.instance.PlayMistake();
                    }else
                    {
                        SoundManager.instance.PlayMistakeFinal();
                    }

                    gameObject.transform.DOLocalMove(startPos, speed).SetEase(Ease.OutCubic);
                    puzzleLogic.ActivateHint();
                    ProgressBar._instance.LoseStar();
                    return;
                }
            }
        }
        // Reached when no cell is within range; no star is lost in this case.
        gameObject.transform.DOLocalMove(startPos, speed).SetEase(Ease.OutCubic);
        puzzleLogic.ActivateHint();
        if (puzzleLogic.indexOfQuestion < puzzleLogic.gameData.questions.Length - 1)
        {
            SoundManager.instance.PlayMistake();
        }
        else
        {
            SoundManager.instance.PlayMistakeFinal();
        }
    }

    public void SetStartPos(Vector3 _startPos)
    {
        startPos = _startPos;
    }
}
