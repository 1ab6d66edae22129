/*
 * Drives one level button in the games popup. SetLevelData stores its index, server task id, star
 * count, status and tint, then sets up the label, tints, star holes and status overlay. A tap on
 * an unlocked button writes its task id into GameSceneLogic.task_id and asks GameSceneLogic to
 * reselect by index, while a locked one opens the subscribe popup. SetSelection switches between
 * the selected overlay and the look given by status.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{

    public Text levelNumber;

    public Image[] fillColor_image;

    public GameObject selectedLevel;
    public GameObject completedLevel;
    public GameObject closedLevel;
    public GameObject opendLevel;

    public GameObject starsHold;
    public GameObject[] starsHole;

    private GameSceneLogic gameSceneLogic;

    private int id;
    private int task_id;
    private int stars;
    private string status;
    /// <summary>
    /// True only for status "close"; it decides whether a tap selects the level or opens the
    /// subscribe popup.
    /// </summary>
    private bool isClosed;

    private Color typeColor;

    public void SetLevelData(int _id, int _task_id, string _levelCount, GameSceneLogic _gameSceneLogic,int _stars, string _status, Color _typeColor)
    {
        id = _id;
        task_id = _task_id;

        levelNumber.text = _levelCount;

        gameSceneLogic = _gameSceneLogic;

        stars = _stars;
        status = _status;

        typeColor = _typeColor;

        switch (status)
        {
            case "close":
                isClosed = true;
                levelNumber.gameObject.SetActive(false);
                break;
            case "open":
                isClosed = false;
                levelNumber.gameObject.SetActive(true);
                levelNumber.color = typeColor;
                break;
            case "selected":
                isClosed = false;
                levelNumber.gameObject.SetActive(true);
                levelNumber.color = typeColor;
                break;
            case "completed":
                isClosed = false;
                levelNumber.gameObject.SetActive(true);
                levelNumber.color = Color.white;
                break;
        }


        for (int i = 0; i < fillColor_image.Length; i++)
        {
            fillColor_image[i].color = typeColor;
        }

        for (int i = 0; i < starsHole.Length; i++)
        {
            starsHole[i].GetComponent<Image>().color = typeColor;
        }

        
        SetStars();

        SetStatus();
    }


    /// <summary>
    /// Deactivates the first stars holes, so for 2 stars holes 0 and 1 go; stars must not exceed
    /// starsHole.Length.
    /// </summary>
    private void SetStars()
    {
        for (int i = 0; i < stars; i++)
        {
            starsHole[i].SetActive(false);
        }

       
    }

    private void SetStatus()
    {
        // All overlays are cleared first so that only the one matching status is shown; an unknown
        // status leaves none shown.
        selectedLevel.SetActive(false);
        completedLevel.SetActive(false);
        closedLevel.SetActive(false);
        opendLevel.SetActive(false);
        levelNumber.color = typeColor;

        switch (status)
        {
            case "close":
                closedLevel.SetActive(true);
                break;
            case "open":
                opendLevel.SetActive(true);
                break;
            case "selected":
                selectedLevel.SetActive(true);
                break;
            case "completed":
                levelNumber.color = Color.white;
                completedLevel.SetActive(true);
                starsHold.SetActive(true);
                break;
        }
    }

    public void SelectLevel()
    {
        if (!isClosed)
        {
            GameSceneLogic.task_id = task_id;
            gameSceneLogic.SelectLevel(id);
        }
        else
        {
            Subscribe_PopUp.instance.Open_SubscribePopUp();
        }
    }

    public void SetSelection(bool val)
    {
        if (val == true)
        {
            // Selection also commits this task for StartLevel, whether it came from a tap or from
            // the auto-selection in SpawnLevels.
            GameSceneLogic.task_id = task_id;

            levelNumber.color = typeColor;

            selectedLevel.SetActive(true);
            completedLevel.SetActive(false);
            closedLevel.SetActive(false);
            opendLevel.SetActive(false);
        }
        else
        {
            SetStatus();
        }
    }
}
