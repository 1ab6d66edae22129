/*
 * Leaves the puzzle. Inside a station task it reports completion instead of loading a scene.
 * Otherwise it records this game as the previous one and loads the named scene, with a colored
 * fade when the loading overlay exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WordsPuzzleUI : MonoBehaviour 
{
    public void ChangeScene(string scene)
    {
        if (StationTask._instance)
        {
            StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
        }
        else
        {
            GameSceneLogic.previous_game_name = "WordsPuzzle";
            if (GenericLoading._instance)
            {
                GenericLoading._instance.FadeAndLoad(null, new Color32(79, 145, 244, 255), scene);
            }
            else
            {
                SceneManager.LoadScene(scene);
            }
        }

    }
	
}
