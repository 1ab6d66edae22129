/*
 * Shows the exit button and the not-available item, watches typed characters for a fixed word that
 * clears all PlayerPrefs, and opens the quit password pop-up when exiting.
 */
using UnityEngine;

public class WindowsHelper : MonoBehaviour
{
    public Transform exitButton;
    public QuitPassword subPassword_PopUp;
    [Header("downloadScene")]
    public GameObject NotAvailableItem;
    public string curString = "";
    private void Awake()
    {
        if (exitButton != null)
            exitButton.gameObject.SetActive(false);
        if (NotAvailableItem != null)
            NotAvailableItem.SetActive(false);

        if (exitButton != null)
            exitButton.gameObject.SetActive(true);
        if (NotAvailableItem != null)
            NotAvailableItem.SetActive(true);
    }
    private void Update()
    {
        // inputString holds the characters typed during this frame.
        string str = Input.inputString;

        for (int i = 0; i < str.Length; i++)
        {
            char currentChar = str[i];
            // A character outside the word's letters resets curString to a single space; a
            // character inside is appended.
            if (!"iddqd".Contains(currentChar.ToString()))
                curString = " ";
            else
                curString += currentChar.ToString();
        }
        // DeleteAll runs on every frame for as long as curString equals the word.
        if (curString == "iddqd")
            PlayerPrefs.DeleteAll();


    }

    public void ExitGame()
    {
        StatsBar.instance.HideStatsBar();
        // Action 0 is set before the pop-up is shown.
        subPassword_PopUp.GetComponent<QuitPassword>().action = 0;
        subPassword_PopUp.gameObject.SetActive(true);
    }
}
