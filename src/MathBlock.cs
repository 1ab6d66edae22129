/*
 * Makes an answer block draggable across the canvas and judges where it is dropped. SetValues
 * supplies the label (also used as the block's id), the slot positions and the canvas scale, and
 * SetStartPos gives the home position it returns to. On release, the first slot within reach is
 * checked through MathPuzzleLogic; a right drop fills that grid slot and hides the block. A wrong
 * drop sends the block home, shows the hint and costs a star. A drop away from every slot also
 * sends it home with the hint, but costs no star.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MathBlock : MonoBehaviour, IBeginDragHandler,
IEventSystemHandler, IDragHandler, IEndDragHandler {

    public Text valueText;
    /// <summary>
    /// World positions of the slots, with index i matching the grid slot passed to MathPuzzleLogic;
    /// SetValues must set this before a drag ends, or OnEndDrag cannot loop over it.
    /// </summary>
    private Vector3[] targetPos;

    private string id;

    private float speed = 0.5f;

    private float canvasScale;

    private RectTransform objectRect;

    /// <summary>
    /// Local position used by the bounce-back tween; it stays Vector3.zero until SetStartPos is
    /// called.
    /// </summary>
    private Vector3 startPos;

    private MathPuzzleLogic puzzleLogic;

    void Awake()
    {
        objectRect = gameObject.GetComponent<RectTransform>();
        puzzleLogic = FindObjectOfType<MathPuzzleLogic>();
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
        // Moving the block to last sibling draws it above the other blocks while it is dragged.
        transform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        if (objectRect == null)
            return;

        Vector3 globalMousePos;
        // Projects the pointer onto the plane of the block's own rect, so the block follows the
        // finger in world space whatever camera renders the canvas.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(objectRect, data.position, data.pressEventCamera, out globalMousePos);
        transform.position = globalMousePos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SoundManager.instance.PlayPutDown();
        // Slots are tried in array order and the first one in range decides the outcome, even if a
        // later slot is closer.
        for (int i = 0; i < targetPos.Length; i++)
        {
            // The reach scales with the canvas, e.g. a canvasScale of 0.5 gives a radius of 75
            // world units.
            if (Vector3.Distance(transform.position, targetPos[i]) < 150 * canvasScale)
            {
                if (puzzleLogic.CheckIfPosTrue(i, id))
                {
                    puzzleLogic.ShowGridElement(i, id);
                    gameObject.SetActive(false);
                    puzzleLogic.DeactivateHint();
                }
                else
                {

                    // The last question plays a different mistake sound, e.g. with 5 questions,
                    // index 4 plays PlayMistakeFinal.
                    if (puzzleLogic.indexOfQuestion < puzzleLogic.gameData.questions.Length - 1)
                    {
                        SoundManager.instance.PlayMistake();
                    }
                    else
                    {
                        SoundManager.instance.PlayMistakeFinal();
                    }

                    gameObject.transform.DOLocalMove(startPos, speed).SetEase(Ease.OutBounce);
                    puzzleLogic.ActivateHint();
                    ProgressBar._instance.LoseStar();                    
                }

                // Returning here keeps a slot-hit drop from also running the missed-drop handling
                // below.
                return;
            }
        }


        // Reached only when no slot was in range: the block goes home, the hint shows and a
        // mistake sound plays, but no star is lost.
        gameObject.transform.DOLocalMove(startPos, speed).SetEase(Ease.OutBounce);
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
