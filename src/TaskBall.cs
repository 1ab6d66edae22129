/*
 * Marks one task as current, starred or clue-used by toggling three image objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskBall : MonoBehaviour
{
    #region Variable

    public GameObject starImage;
    public GameObject curImage;
    public GameObject clueImage;

    #endregion

    #region Public Methods

    public void SetStar()
    {
        // Starring hides the current marker, but SetClue leaves it visible.
        curImage.SetActive(false);
        starImage.SetActive(true);
    }

    public void SetCurrent()
    {
        curImage.SetActive(true);
    }

    public void SetClue()
    {
        clueImage.SetActive(true);
    }

    #endregion
}
