/*
 * Adds playlist navigation to the base video player for the browsing screen. When a video ends
 * with looping active, it closes the player and starts the next element from either the
 * recommended list or the category list; otherwise it closes the player.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoSceneLogicVideoPlayer : VideoPlayer
{
    VideoSceneLogic temp;

    protected override void OnEnable()
    {
        base.OnEnable();
        temp = FindObjectOfType<VideoSceneLogic>();
    }

    /// <summary>
    /// Both branches wait 0.2 s, stop and close the current player, then wait again before starting
    /// the next element.
    /// </summary>
    protected override IEnumerator Next()
    {
        yield return new WaitForSeconds(0.2f);
        if (temp.IsRecommendedContent)
        {
            StopVideo();
            CloseVideoPlayer();
            yield return new WaitForSeconds(0.2f);
            temp.recomended[temp.nextVideoIndex].PlayVideo();
        }
        else
        {
            StopVideo();
            CloseVideoPlayer();
            yield return new WaitForSeconds(0.2f);
            // Category indices start at 1 while list positions start at 0, so curVideoIndex here
            // addresses the entry after the one with that index.
            temp.VideoElements[temp.curVideoIndex].PlayVideo();
        }
    }

    public override void OnEnd()
    {
        // Without a screen or without looping, the player resets its controls and closes.
        if (temp != null && loopIsActive)
        {
            index++;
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

    }
}
