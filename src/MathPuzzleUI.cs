/*
 * Leaves the puzzle. Inside a StationTask it only reports the task as finished with the completion
 * time; otherwise it records the game name and loads the scene, through the fading loader when one
 * exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MathPuzzleUI : MonoBehaviour {

    public void ChangeScene(string scene)
    {
        if (StationTask._instance)
        {
            StationTask._instance.TaskFinished(0, TaskScoreLogic._instance.GetTimeOfComplection());
        }

        else
        {
            GameSceneLogic.previous_game_name = "MathPuzzle";
            if (GenericLoading._instance)
                GenericLoading._instance.FadeAndLoad(null, new Color(1.0f, 0.819607836f, 0.2627451f, 1f), scene);
            else
                SceneManager.LoadScene(scene);
        }
    }
}
