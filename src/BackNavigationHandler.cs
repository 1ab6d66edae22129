/*
 * Swaps a button group for a navigation panel with DOTween fades, hiding the stats bar while
 * navigation is open and raising UnityEvents on open and close. OnNavigationPressed and
 * OnNavigationClosed are the paired entry points, and both kill running tweens before setting
 * alpha. OnBackPressed only forwards to another button's click.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackNavigationHandler : MonoBehaviour
{
    public CanvasGroup ButtonsGroup;
    public CanvasGroup NavigationGroup;

    public UnityEvent OnPressOpen;
    public UnityEvent OnPressClose;

    public Button PreviousButton;
    
    public void OnBackPressed()
    {
        PreviousButton.onClick.Invoke();
    }

    public void OnNavigationPressed()
    {
        // Outside the PathMap scene, opening is ignored while the WinPopUp singleton reports a
        // popup on screen; in PathMap that check is skipped.
        if(SceneManager.GetActiveScene().name != "PathMap" && WinPopUp.instance != null && WinPopUp.instance.IsShowingPopup)
        {
            return;
        }
        
        ButtonsGroup.DOKill();
        ButtonsGroup.gameObject.SetActive(false); //deactive before to avoid collider interactions
        
        NavigationGroup.gameObject.SetActive(true); //activate
        NavigationGroup.DOKill();
        // Alpha is reset to 0 so the fade always starts from invisible, even when a fade-out was
        // killed halfway.
        NavigationGroup.alpha = 0;
        NavigationGroup.DOFade(1, .4f).SetDelay(.1f);
        
        ButtonsGroup.alpha = 1;
        ButtonsGroup.DOFade(0, .2f);
        
        SetEnableStatsCanvas(false);
        
        OnPressOpen.Invoke();
    }

    private void SetEnableStatsCanvas(bool value)
    {
        // In CharacterZone the stats bar is left untouched on both open and close.
        if (SceneManager.GetActiveScene().name == "CharacterZone")
        {
            return;
        }
        
        if(value)
            StatsBar.instance.ShowStatsBar();
        else
            StatsBar.instance.HideStatsBar();
    }

    public void OnNavigationClosed()
    {
        OnPressClose.Invoke();
        
        ButtonsGroup.gameObject.SetActive(true); //activate
        ButtonsGroup.alpha = 0;
        // The 0.4s delay matches the 0.4s navigation fade-out, so the buttons only appear once the
        // panel is gone.
        ButtonsGroup.DOFade(1, .4f).SetDelay(.4f);
        
        NavigationGroup.DOKill();
        NavigationGroup.alpha = 1;
        // The panel is deactivated only when the fade ends; the DOKill on reopening drops this
        // callback, so a quick reopen keeps the panel active.
        NavigationGroup.DOFade(0, .4f).OnComplete(() =>
        {
            NavigationGroup.gameObject.SetActive(false);
        });
        
        SetEnableStatsCanvas(true);
    }
    
    private void OnDestroy()
    {
    }
}
