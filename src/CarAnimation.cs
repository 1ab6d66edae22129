/*
 * Drives a car along local X with DOTween. On enable it makes one pass from wherever it sits, then
 * switches to an endless loop that starts from normalStartPosition. The shadow tweens in parallel
 * over the same duration. The sound zone is unmuted while the car drives and muted when a drive
 * ends. A balloon truck, if assigned, is started on each pass.
 */
using UnityEngine;
using DG.Tweening;

public class CarAnimation : MonoBehaviour {

    public float endPosition = 14f;
    public Ease easing = Ease.Linear;
    public float shadowXEnd = 0.311f;

    public Vector3 normalStartPosition;
    public Vector3 initialPosition;

    /// <summary>
    /// These bounds set the random tween duration in seconds, not a speed, so larger values give a
    /// slower drive. A new value is drawn each time a sequence is built.
    /// </summary>
    public float speedRangeStart;
    public float speedRangeEnd;
    public float intervalRangeStart;
    public float intervalRangeEnd;

    public bool truckWithBaloons;
    public Transform shadowObject;
    public BaloonsTruck truckScr;

    AudioSource audioSource;
    SoundZone2d soundZone;

    Sequence carSeq;

    void Awake(){
        audioSource = GetComponent<AudioSource> ();
        soundZone = GetComponent<SoundZone2d> ();
    }

    void OnEnable () {

        // Saved here so OnDisable can put the car back where it was when enabled.
        initialPosition = transform.localPosition;

        float speed = UnityEngine.Random.Range (speedRangeStart, speedRangeEnd);

        carSeq = DOTween.Sequence();
        carSeq.AppendCallback(() => MuteSound(false));
        carSeq.Append(transform.DOLocalMoveX(endPosition, speed));
        carSeq.Insert(0f, shadowObject.DOLocalMoveX(shadowXEnd, speed));
        // Ending the first pass builds the looping sequence. From then on carSeq refers to the
        // loop, so OnDisable pauses the loop and not this one-shot pass.
        carSeq.AppendCallback(() => {
            MuteSound(true);
            PlayNormalSequence();

            if(truckScr)
                truckScr.StartBaloons();
        });
        carSeq.AppendInterval (UnityEngine.Random.Range (intervalRangeStart, intervalRangeEnd));
        carSeq.SetEase(easing);
        carSeq.SetLoops (1, LoopType.Restart);

    }

    void OnDisable(){
        carSeq.Pause ();
        transform.localPosition = initialPosition;
    }

    void PlayNormalSequence(){

        // The car snaps to the loop's start before the loop is built, so each cycle begins from
        // normalStartPosition rather than from where the first pass ended.
        transform.localPosition = normalStartPosition;

        float speed = UnityEngine.Random.Range (speedRangeStart, speedRangeEnd);

        carSeq = DOTween.Sequence();
        carSeq.AppendCallback(() => {
            MuteSound(false);

            if(truckScr)
                truckScr.StartBaloons();
        });
        // Runs at the end of every loop cycle. When truckWithBaloons is set, it starts the
        // balloons on this object once per completed pass.
        carSeq.OnStepComplete (() => BaloonsTruck ());
        carSeq.Append(transform.DOLocalMoveX(endPosition, speed));
        carSeq.Insert(0f, shadowObject.DOLocalMoveX(shadowXEnd, speed));
        carSeq.AppendCallback(() => MuteSound(true));
        carSeq.AppendInterval (UnityEngine.Random.Range (intervalRangeStart, intervalRangeEnd));
        carSeq.SetEase(easing);
        carSeq.SetLoops (-1, LoopType.Restart);
        // The integer overload of Random.Range excludes its maximum, so this start delay is one
        // second.
        carSeq.SetDelay ((float)UnityEngine.Random.Range (1,2));

    }

    void BaloonsTruck(){
        if (truckWithBaloons) {
            GetComponent<BaloonsTruck> ().StartBaloons ();
        }
    }

    void PlaySound(){
        if (audioSource) {
            audioSource.Play ();
        }
    }

    void MuteSound(bool mute){
        if (soundZone) {
            soundZone.MuteSound (mute);
        }
    }

}
