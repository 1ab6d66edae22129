using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scores a game from per-task attempts, time and clue use, then turns the score into 0–3 stars.
/// </summary>
public class TaskScoreLogic : MonoBehaviour
{
        #region Singleton
    public static TaskScoreLogic _instance;

    void Awake()
    {
        _instance = this;
    }
    void OnDestroy()
    {
        _instance = null;
    }
    #endregion

    // These are the k1 and k2 values that can be increased by parents who wish for a harsher score.
    // Reducing k1, k2 will result in a lenient score.
    public float SV = 70f, TV = 30f, clueUsedPercentageDrop = 50f; // k1=success value, k2=time value, C=clue used

    class TaskDone
    {
        public int numberOfAttempts;
        public float timeConsumed;
        public bool clueUsed;
        public float averageTime;
        public int allTasksAmount;
    }

    float CT;
    List<TaskDone> doneTasks;

    public int mistakesNo;
    public int cluesUsedNo;

    void Start()
    {
        doneTasks = new List<TaskDone>();

        // The inspector SV and TV values are overwritten by config in Start.
        // clueUsedPercentageDrop keeps its inspector value.
        SV = MainConfig.Instance.success_value;

        TV = MainConfig.Instance.time_value;
    }

    /// <summary>
    /// averageTime is an int here, and 0 means "use the config default" in GetTaskScore.
    /// </summary>
    public void AddDoneTask(int attemptsNumber, float timeConsumed, bool clueUsed, int averageTime, int allTasksAmount)
    {
        Debug.Log("adding finished task: attemptsNumber = " + attemptsNumber + " clueUsed = " + clueUsed);
        TaskDone td = new TaskDone();
        td.numberOfAttempts = attemptsNumber;
        td.timeConsumed = timeConsumed;
        td.clueUsed = clueUsed;
        td.averageTime = averageTime;
        td.allTasksAmount = allTasksAmount;
        doneTasks.Add(td);
    }

    /// <summary>
    /// Calculates the score of the user
    /// </summary>
    /// <returns>Integer value indicating the score from 0 to 100 percentage</returns>
    public int GetScore()
    {
        Debug.Log("[TaskScoreLogic] GetScore");

        float scoreFloat = 0f;
        // Go over all the done tasks, and add each task's score to the global score sum variable
        if (doneTasks.Count > 0)
        {
            Debug.Log("doneTasks " + doneTasks.Count);
            // The mistake and clue counters are reset here and rebuilt as a side effect of
            // GetTaskScore, so they are only valid after GetScore has run.
            mistakesNo = 0;
            cluesUsedNo = 0;

            for (int i = 0; i < doneTasks.Count; i++)
            {
                scoreFloat += GetTaskScore(i);
            }

            Debug.Log("scoreFloat " + scoreFloat);

            // Convert the summed score to an integer capped at 100
            int scoreInt = (int)scoreFloat;

            if (scoreInt > 100)
            {
                scoreInt = 100;
            }

            Debug.Log("scoreInt " + scoreInt);

            return scoreInt;
        }
        else
        {
            Debug.Log("return 0 tasks done");
            return 0;
        }
    }

    /// <summary>
    /// Returns the number of stars gained by user based on the score
    /// </summary>
    /// <returns> 0/1/2/3 - the stars gained</returns>
    public int GetStars()
    {
        int score = GetScore();

        // Below crowns_zero_star gives 0 stars. Each later threshold is inclusive, so a score
        // equal to crowns_one_star still gives 1 star.
        if (score < MainConfig.Instance.crowns_zero_star)
        {
            return 0;
        }
        else if (score <= MainConfig.Instance.crowns_one_star)
        {
            return 1;
        }
        else if (score <= MainConfig.Instance.crowns_two_star)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    /// <summary>
    /// Gets the total time of the completion of this game, 
    /// providing the time wass measured while using the public methods provided in this class: addDoneTask() and getScore()
    /// </summary>
    /// <returns>Returns the time of the completion of this game</returns>
    public float GetTimeOfComplection()
    {
        // Sums the raw timeConsumed values, in whatever unit callers passed to AddDoneTask.
        float time = 0f;
        for (int i = 0; i < doneTasks.Count; i++)
        {
            time += doneTasks[i].timeConsumed;
        }
        return time;
    }

    /// <summary>
    /// Calculates the score of a single task
    /// </summary>
    /// <param name="taskIndex"> The task's index in the doneTasks list</param>
    /// <returns> Returns a float value of the score of this task</returns>
    private float GetTaskScore(int taskIndex)
    {
        Debug.Log("============");

        float taskScore = 0;
        float S = 0;
        TaskDone td = doneTasks[taskIndex];
        // Each task is worth an equal share of 100. With 4 tasks, CT is 25. If allTasksAmount is
        // 0, this gives float infinity.
        CT = ((100f) / td.allTasksAmount);
        Debug.Log("CT " + CT);

        // Attempts beyond the first count as mistakes, so 3 attempts add 2.
        mistakesNo += (td.numberOfAttempts - 1);
        if (td.clueUsed) cluesUsedNo++;

        // Setting S value by attempts number
        switch (td.numberOfAttempts)
        {
            // Attempts 3 to 5 share success_third. Zero, negative and 6+ attempts fall to
            // success_fifth.
            case 1:
                S = MainConfig.Instance.success_first;
                break;
            case 2:
                S = MainConfig.Instance.success_second;
                break;
            case 3:
                S = MainConfig.Instance.success_third;
                break;
            case 4:
                S = MainConfig.Instance.success_third;
                break;
            case 5:
                S = MainConfig.Instance.success_third;
                break;
            default:
                S = MainConfig.Instance.success_fifth;
                break;
        }

        float averageTime = 0;
        Debug.Log("tD.averageTime " + td.averageTime);

        if (td.averageTime == 0)
        {
            averageTime = MainConfig.Instance.averageTime;
        }
        else
        {
            averageTime = td.averageTime;
        }

        float T = 0;
        Debug.Log("tD.timeConsumed " + td.timeConsumed);

        // Setting T value by time consumed
        if (td.timeConsumed < averageTime)
        {
            T = MainConfig.Instance.time_coef_less;
        }
        else if (td.timeConsumed < (2 * averageTime))
        {
            T = MainConfig.Instance.time_coef_more;
        }
        else if (td.timeConsumed > (2 * averageTime))
        {
            T = MainConfig.Instance.time_coef_double;
        }

        Debug.Log("T: " + T);
        Debug.Log("S: " + S);
        Debug.Log("SV: " + SV);
        Debug.Log("TV: " + TV);
        Debug.Log("clueUsedPercentageDrop: " + clueUsedPercentageDrop);

        // Example: CT=25, S=1, SV=70, T=1, TV=30 gives 17.5 + 7.5 = 25. If a clue was used at a
        // 50% drop, that becomes 12.5.
        taskScore = ((CT * S * SV) / 100) + ((CT * T * TV) / 100);

        if (td.clueUsed)
        {
            taskScore -= ((taskScore * clueUsedPercentageDrop) / 100);
        }

        Debug.Log("TaskScore: " + taskScore);

        return taskScore;
    }
}
