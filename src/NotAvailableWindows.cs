/*
 * Routes every child Button to one close handler that hides the stats bar and triggers back
 * navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NotAvailableWindows : MonoBehaviour {

    Button[] buttons;
    public BackNavigationHandler backNavigationHandler;

    private void Awake()
    {

        buttons = GetComponentsInChildren<Button>();

        foreach (Button button in buttons)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnCloseButtonClick);
        }
    }

    /// <summary>
    /// The stats bar is hidden after a 0.1-second wait instead of at once.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        StatsBar.instance.HideStatsBar();
    }

    public void OnCloseButtonClick()
    {
        // With no handler assigned, a click does nothing.
        if(backNavigationHandler != null)
        {
            StatsBar.instance.HideStatsBar();
            backNavigationHandler.OnNavigationPressed();
        }
    }
}
