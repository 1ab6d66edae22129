/*
 * Builds a row of task-ball markers as children of its own transform and updates them by child
 * index through TaskBall. The static _instance is set in Awake and cleared in OnDestroy.
 * SetCurrentTaskBall highlights the current ball and can also mark the previous one, which shows
 * either a clue or a star.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class ProgressBar : MonoBehaviour
{
    #region Variables

    public static ProgressBar _instance;
    /// <summary>
    /// This is the component's own transform, so child index equals spawn order.
    /// </summary>
    Transform taskHolder;
    public GameObject taskBallPrefab;
    public Transform star;
    //local positions of star and tasks
    public Transform startPos;
    public Transform endPos;

    #endregion
    #region Unity Lifecycle

    void Awake()
    {
        _instance = this;
        taskHolder = GetComponent<Transform>();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    #endregion



    #region Private methods

    /// <summary>
    /// Balls are appended; earlier ones are never removed, so calling this again lengthens the row.
    /// </summary>
    public void SpawnTasks(int numberofTasks)
    {
        for (int i = 0; i < numberofTasks; i++)
        {
            SpawnTaskBall();
        }
    }

    void SpawnTaskBall()
    {
        GameObject newTask = Instantiate(taskBallPrefab, Vector3.zero, Quaternion.identity);
        newTask.transform.SetParent(taskHolder);
        // SetParent keeps the world transform and so adjusts local scale; this resets it to one.
        newTask.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void SetCurrentTaskBall(bool starPrevious, bool usedClue, int curExampleNumber)
    {
        // curExampleNumber is used directly as a child index with no bounds check, so an index
        // outside the row throws.
        taskHolder.GetChild(curExampleNumber).GetComponent<TaskBall>().SetCurrent();

        if (starPrevious)
        {
            StarCurrentTaskBall(usedClue, curExampleNumber);
        }
    }

    public void StarCurrentTaskBall(bool usedClue, int curExampleNumber)
    {
        if (taskHolder == null) return; // if it null dont do anything
        
        // The previous ball is one index back, e.g. 3 marks child 2. An index out of range, such
        // as -1 from 0, falls back to child 0.
        int index = curExampleNumber-1;
        if (index < 0 || index >= taskHolder.childCount)
            index = 0;
        
        if (usedClue)
        {
            taskHolder.GetChild(index).GetComponent<TaskBall>().SetClue();
        }
        else
        {
            taskHolder.GetChild(index).GetComponent<TaskBall>().SetStar();
            MoveStar(index);
        }
    }

    public void MoveStar(int index)
    {
    }

    public void LoseStar()
    {
    }

    #endregion
}
