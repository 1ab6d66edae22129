/*
 * Holds the game's short sound effects and plays them on four audio sources. Mistakes use
 * channel1, put-down and select use channel2, clue and correct use channel3, and jump and letter
 * drawing use channel4. Each play sets the channel's clip and restarts it, so a new sound cuts off
 * the previous one on the same channel. The last enabled instance is reachable through the static
 * instance field.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    // Sound channels
    public AudioSource channel1;
    public AudioSource channel2;
    public AudioSource channel3;
    public AudioSource channel4;

    // Sounds
    public AudioClip mistake;
    public AudioClip mistakeFinal;
    public AudioClip putDown;
    public AudioClip clue;
    public AudioClip select;
    public AudioClip correct;
    public AudioClip jump;
    public AudioClip letterDraw;

    void OnEnable()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void PlayMistakeFinalNoDelay()
    {
        channel1.clip = mistakeFinal;
        channel1.Play();
    }

    public void PlayLetterMoveDraw()
    {
        if (letterDraw != null)
        {
            // Stopping coroutines cancels a fade still running from StopLetterMoveDraw, which
            // would otherwise keep lowering the new sound and then stop it; the volume is reset to
            // 1 for the same reason.
            StopAllCoroutines();
            channel4.Stop();
            channel4.volume = 1f;
            channel4.clip = letterDraw;
            channel4.Play();
        }
    }

    public void StopLetterMoveDraw()
    {
        StartCoroutine(IStopSlowerTheChaneel(channel4));
    }

    IEnumerator IStopSlowerTheChaneel(AudioSource channel)
    {
        // Volume drops by 0.04 each frame, so from 1 the fade lasts about 25 frames before the
        // volume is restored to 1 and the channel stops.
        while (channel.volume > 0.01f)
        {
            channel.volume -= 0.04f;
            yield return new WaitForEndOfFrame();
        }

        channel.volume = 1f;
        channel.Stop();
    }

    public void PlayMistakeNoDelay()
    {
        channel1.clip = mistake;
        channel1.Play();
    }

    public void PlayMistake()
    {
        channel1.clip = mistake;
        channel1.Play(15000);       // ~0.3 sec delay
    }

    public void PlayMistakeFinal()
    {
        channel1.clip = mistakeFinal;
        channel1.Play(15000);       // ~0.3 sec delay
    }

    public void PlayPutDown()
    {
        channel2.clip = putDown;
        channel2.Play();
    }

    public void PlaySelect()
    {
        channel2.clip = select;
        channel2.Play();
    }

    public void PlayClue()
    {
        channel3.clip = clue;
        channel3.Play();
    }

    public void PlayCorrect()
    {
        channel3.clip = correct;
        channel3.Play();
    }

    public void PlayJump()
    {
        channel4.clip = jump;
        channel4.Play();
    }
}
