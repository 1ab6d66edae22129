/*
 * Adds up the values of block groups resting in its trigger. A group is adopted once it is no
 * longer dragged. With at least two groups inside, the total is compared with the manager's
 * answer: a match fires correctAnswer and starts the next round, and a mismatch fires wrongAnswer.
 * A group leaving the trigger drops out of the total and returns to Canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Calculator : MonoBehaviour
{
    private HorizontalLayoutGroup _horizontalLayoutGroup;
    private List<BlockContainer> _blockContainers =new  List<BlockContainer>();
    public int sam;
    private BlockLightManager c;
    public Canvas Canvas;
    public Action correctAnswer;
    public Action wrongAnswer;

    private void Awake()
    {
        _horizontalLayoutGroup = GetComponent<HorizontalLayoutGroup>();
        c = FindObjectOfType<BlockLightManager>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // The layout group is on while something stays inside and is switched off on exit.
        _horizontalLayoutGroup.enabled = true;
        BlockContainer blockContainer = collision.gameObject.GetComponent<BlockContainer>();

        if (blockContainer == null)
        {
            return;
        }

        if (blockContainer.inDrag)
        {
            return;
        }

        // Stay fires every physics step; this check counts each group once, so the answer is
        // checked only when a group is added.
        if (_blockContainers.Contains(collision.gameObject.GetComponent<BlockContainer>()))
        {
            return;
        }
     
        _blockContainers.Add(collision.gameObject.GetComponent<BlockContainer>());
        collision.gameObject.transform.SetParent(transform);
        sam = 0;
        foreach (var blockContainer1 in _blockContainers)
        {
            sam += blockContainer1.myValue;
        }

        // For "5 +  ? =9", groups 5 and 4 sum to 9 and win, while 5 and 3 give 8 and fire
        // wrongAnswer.
        if (_blockContainers.Count < 2 ) return;

        if (sam == c.answer)
        {
            correctAnswer?.Invoke();
            BlockLightManager.S.NewLvl();
            Debug.Log("win");
        }
        else
        {
            wrongAnswer?.Invoke();
            Debug.Log("wrong");
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        _horizontalLayoutGroup.enabled = false;
        BlockContainer blockContainer = other.gameObject.GetComponent<BlockContainer>();

        if (blockContainer == null)
        {
            return;
        }

        _blockContainers.Remove(blockContainer);
        sam = 0;
        other.gameObject.transform.SetParent(Canvas.transform);
        
        foreach (var blockContainer1 in _blockContainers)
        {
            sam += blockContainer1.myValue;
        }
    }
}
