/*
 * Animates the path avatar and its circle: a spin-and-grow entrance followed by an endless circle
 * pulse, a shrinking exit, and a three-bounce jump with a sound at each peak. All three share one
 * DOTween sequence, which Stop kills and recreates before each new animation, and a static
 * Instance through which other code triggers them.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StatsPathAvatarAnimationHandler : MonoBehaviour
{
    public Transform MainAvatar;
    public Transform Circle;

    public static StatsPathAvatarAnimationHandler Instance;
    private Vector3 _startPos;
    private Sequence _seq;
    private bool _isAppearing;

    private void Awake()
    {
        Instance = this;
        _startPos = MainAvatar.transform.localPosition;
        // Both start hidden at zero scale until AppearAnimation runs.
        MainAvatar.localScale = Vector3.zero;
        Circle.localScale = Vector3.zero;
    }

    public void AppearAnimation()
    {
        // Re-entry guard, so a second call within the roughly one-second entrance is ignored.
        if (_isAppearing) return;
        _isAppearing = true;
        StopAllCoroutines();
        Stop();
        Circle.DOKill();
        MainAvatar.DOKill();
        
        Circle.localScale = Vector3.zero;
        MainAvatar.localScale = Vector3.zero;
        // Vector3.back * -300 is (0, 0, 300), so the avatar starts turned 300 degrees about z and
        // spins back while growing.
        MainAvatar.localRotation = Quaternion.Euler(Vector3.back * -300);

        _seq.Append(MainAvatar.DORotate(Vector3.back, 0.5f, RotateMode.FastBeyond360));
        _seq.Join(Circle.DOScale(Vector3.one, 0.5f));
        _seq.Join(MainAvatar.DOScale(Vector3.one, 0.5f));
        // Four 0.1 s swings between z = 1 and z = -1 degree give a small wobble. With the 0.5 s
        // spin, the sequence lasts 1 s, which matches the wait below.
        _seq.Append(MainAvatar.DORotate(Vector3.forward, 0.1f)); 
        _seq.Append(MainAvatar.DORotate(Vector3.back, 0.1f));
        _seq.Append(MainAvatar.DORotate(Vector3.forward, 0.1f)); 
        _seq.Append(MainAvatar.DORotate(Vector3.back, 0.1f)); 
        _seq.Append(MainAvatar.DORotate(Vector3.forward, 0.1f));

        // Coroutines cannot start on an inactive object, so the pulse is only scheduled when it is
        // active.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitRoutine(1f, () => 
            {
                _isAppearing = false;
                LoopedAnimation();
            }));
        }
    }

    public void Disapear()
    {
        _isAppearing = false;
        StopAllCoroutines();
        // Stop resets the avatar to full scale and its start position, so the shrink below always
        // begins from full size.
        Stop();
        Circle.DOKill();
        _seq.Append(MainAvatar.DORotate(Vector3.zero, 0.1f));
        _seq.Append(MainAvatar.DORotate(Vector3.zero, 0.1f));
        _seq.Append(MainAvatar.DORotate(Vector3.forward * 200, 0.5f));
        _seq.Join(MainAvatar.DOScale(Vector3.zero, 0.5f));
        _seq.Join(Circle.DOScale(Vector3.zero, 0.5f));
    }

    private void LoopedAnimation()
    {
        Stop();
        Circle.DOKill();
        Circle.localScale = Vector3.one * 0.4f;
        // Pulses between 0.4 and 0.9 scale indefinitely (-1 loops, yoyo) until a DOKill on Circle
        // ends it.
        Circle.DOScale(Vector3.one * 0.9f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    private void Stop()
    {
        _seq?.Kill();
        // DOTween.Sequence plays automatically, so tweens appended later in the same frame start
        // right away.
        _seq = DOTween.Sequence();
        MainAvatar.localScale = Vector3.one;
        MainAvatar.localPosition = _startPos;
    }

    /// <summary>
    /// After a 2 s delay, bounces three times to 105, 85 and 30 units above the start (0.2 s up and
    /// 0.2 s down each) and plays the clip at each peak. Does nothing if this component is inactive
    /// or disabled.
    /// </summary>
    public void Jump(AudioSource source)
    {
        if (isActiveAndEnabled == false) return;
        StartCoroutine(WaitRoutine(2f, () =>
        {
            _seq?.Kill();
            _seq = DOTween.Sequence();
            Circle.localScale = Vector3.one;
            _seq.Append(MainAvatar.transform.DOLocalMoveY(_startPos.y + 135f - 30, 0.2f).OnComplete(source.Play));
            _seq.Append(MainAvatar.transform.DOLocalMoveY(_startPos.y, 0.2f));
            _seq.Append(MainAvatar.transform.DOLocalMoveY(_startPos.y + 115f - 30, 0.2f).OnComplete(source.Play));
            _seq.Append(MainAvatar.transform.DOLocalMoveY(_startPos.y, 0.2f));
            _seq.Append(MainAvatar.transform.DOLocalMoveY(_startPos.y + 60f - 30, 0.2f).OnComplete(source.Play));
            _seq.Append(MainAvatar.transform.DOLocalMoveY(_startPos.y, 0.2f));
        }));
    }

    private IEnumerator WaitRoutine(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
}
