/*
 * Adapts the player to a series screen. It finds the SeriesSceneLogic when enabled and uses its
 * next and previous indices to switch episodes through DoNextLevel. When looping is on and a next
 * episode exists, OnEnd auto-advances through Next, which also counts consecutive plays for the
 * still-watching limit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoPlayerSeriesSceneLogic : VideoPlayer
{
    SeriesSceneLogic temp;
    float timer = 0;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        temp = FindObjectOfType<SeriesSceneLogic>();
    }

    public override void NextVideo()
    {
        // Without a SeriesSceneLogic in the scene, the next button does nothing.
        if (temp != null)
        {
            if (!canBePress)
            {
                return;
            }

            StopVideo();
            
            Debug.Log("next video");
            StartCoroutine(DoNextLevel(temp, temp.nextVideoIndex));
            // A manual skip restarts the count of videos played in a row.
            index = 0;
        }
    }

    public override void PreVideo()
    {
        if (temp != null)
        {
            Debug.Log("pre video");
            // Entry 0 is never targeted, because only a previous index above 0 starts a switch.
            if (temp.preVideoIndex > 0)
            {
                StartCoroutine(DoNextLevel(temp, temp.preVideoIndex));
            }
        }
    }

    public override void OnEnd()
    {
        if (temp != null)
        {
            // The auto-advance happens only while nextVideoIndex is inside the list and looping is
            // on; otherwise the close countdown starts.
            if (temp.nextVideoIndex <= temp.videosToDownload.Count - 1 && loopIsActive)
            {
                StartCoroutine(Next());
                videoEnd = true;
                m_bFinish = true;

                progressBar.value = 0;
                curTimeText.text = "00:00";
                playButtonIcon.sprite = playSprite;
            }
            else
            {
                videoEnd = true;
                m_bFinish = true;

                progressBar.value = 0;
                curTimeText.text = "00:00";
                playButtonIcon.sprite = playSprite;
                StartCoroutine(CloseOnEnd());
            }
            
            videoLodaer.gameObject.SetActive(true);
        }
        
        // base.OnEnd always runs afterwards, repeating the resets; with looping off it also starts
        // CloseOnEnd.
        base.OnEnd();
    }
    

    protected override IEnumerator Next()
    {
        // Each auto-advance adds one to the field that OnVideoStart compares with MaxMoveToSee.
        index++;
        yield return new WaitForSeconds(0.2f);
        StopVideo();
        yield return new WaitForSeconds(0.2f);
        temp.videosToDownload[temp.nextVideoIndex].PlayVideo();
    }

    /// <summary>
    /// Unlike the base version, this does not increment the index, so it plays exactly the index it
    /// receives.
    /// </summary>
    protected override IEnumerator DoNextLevel(SeriesSceneLogic seriesSceneLogic, int index)
    {
        canBePress = false; 
        
       
        StopVideo();
        CloseVideoPlayer();
        yield return new WaitForSeconds(0.1f);
      
       seriesSceneLogic.videosToDownload[index].PlayVideo();
       canBePress = true;
        yield return new WaitForSeconds(0.2f);
        if (index >= 1 && AraYouStillWatchingScreen != null)
        {
            index = 0;
        }
      
    }
}
