/*
 * Animates a sprite over a traced line. It glides to a stroke's start point, follows every
 * LineRenderer point, drifts past the end while growing and fading, then runs a callback. OnEnable
 * caches the sprite's color and scale, and later resets restore those cached values. Each
 * animation entry point stops running coroutines before starting its own, so only one motion runs
 * at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImageOnLetter : MonoBehaviour
{
    private SpriteRenderer img;
    public ParticleSystem particle;
    private float speedMove = 2f;
    /// <summary>
    /// Position the sprite jumps back to before each glide and on FullReset.
    /// </summary>
    private Vector3 startPos = new Vector3(0f, 10f, 0f);

    private Vector3 startScale;
    private Color startColor;
    
    private void OnEnable()
    {
        img = GetComponent<SpriteRenderer>();
        startColor = img.color;
        startScale = img.transform.localScale;
    }

    public void FullReset()
    {
        img.color = startColor;
        img.transform.localScale = startScale;
        img.transform.position = startPos;
        img.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Calling OnEnable again makes the new scale and the current color the cached values, so later
    /// resets restore this scale.
    /// </summary>
    public void SetSprite(Sprite _sprite, Vector3 scale)
    {
        img.sprite = _sprite;
        img.transform.localScale = scale;
        OnEnable();
    }
    
    private void StartParticle(bool enable)
    {
        particle.gameObject.SetActive(enable);
    }

    public void StartAnimation(LineRenderer line, Action callBack)
    {
        StopAllCoroutines();
        StartCoroutine(ILastAnimation(line, callBack));
    }
    
    public void SetStartPosition(Vector3 pos, Action callBack, Quaternion startRotation)
    {
        StopAllCoroutines();
        pos = new Vector3(pos.x, pos.y, 0f);
        StartParticle(false);
        img.transform.position = startPos;
        img.transform.localScale = startScale;
        img.color = startColor;
        img.transform.rotation = startRotation;
        StartCoroutine(IStartPos(pos, callBack));
    }

    private IEnumerator IStartPos(Vector3 pos, Action callBack)
    {
        StartParticle(false);
        // Lerp covers a fraction of the remaining distance each frame, so the loop ends only when
        // Vector3's approximate equality treats the position as reached.
        while(img.transform.position != pos)
        {
            img.transform.position = Vector3.Lerp(img.transform.position, pos, Time.deltaTime * 2.5f);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        callBack();
    }
    private IEnumerator ILastAnimation(LineRenderer lineRenderer, Action callBack)
    {
        StartParticle(true);
        img.transform.localScale = startScale;
        img.color = startColor;
        img.transform.position = new Vector3(img.transform.position.x, img.transform.position.y, -4.5f);
        // The index advances only when MoveTowards lands on the current point, at up to 150 units
        // per second; the loop stops at positionCount - 1, so the last point is never a target.
        for(var currentPos = 0; currentPos < lineRenderer.positionCount - 1;)
        {
            img.transform.Rotate(-Vector3.back * Time.deltaTime * 400f);
            Vector3 target = new Vector3(lineRenderer.GetPosition(currentPos).x, lineRenderer.GetPosition(currentPos).y, -4.5f);
            Vector3 pos = Vector3.MoveTowards(img.transform.position, target, Time.deltaTime * 150f);
            img.transform.position = new Vector3(pos.x, pos.y, -4.5f);
            if (img.transform.position == target)
            {
                currentPos++;
            }
            yield return new WaitForEndOfFrame();
        }
       
        // Travel direction comes from the fourth- and third-to-last points, normalized and divided
        // by 5 to a length of 0.2, so the line needs at least four positions.
        Vector2 dir = lineRenderer.GetPosition(lineRenderer.positionCount - 3) - lineRenderer.GetPosition(lineRenderer.positionCount - 4);
        dir.Normalize();
        dir /= 5f;
        SoundManager.instance.StopLetterMoveDraw();
        List<Vector3> continuesPoints = new List<Vector3>();
        Vector3 pos1 = lineRenderer.GetPosition(lineRenderer.positionCount - 1) + new Vector3(dir.x, dir.y, -4.5f);
        continuesPoints.Add(pos1);
        // Adds 70 points spaced 0.2 apart, a straight 14-unit continuation beyond the line's end.
        for (var i = 1; i < 70; i++)
        {
            var nextPos = continuesPoints[i - 1] + new Vector3(dir.x, dir.y, 0);
            continuesPoints.Add(nextPos);
        }
        StartParticle(false);
        for (var currentPos = 0; currentPos < continuesPoints.Count - 1;)
        {
            img.transform.Rotate(-Vector3.back * Time.deltaTime * 250f);
            // Lerp starts from the list point and weights the current position by speedMove *
            // deltaTime, so the sprite lands close to each point.
            Vector2 pos = Vector2.Lerp(continuesPoints[currentPos], img.transform.position, speedMove * Time.deltaTime);
            img.transform.position = new Vector3(pos.x, pos.y, 0);
            img.transform.localScale += Vector3.one * Time.deltaTime;
            img.color -= new Color(0, 0, 0, Time.deltaTime * 2f);
            // The index advances on each frame where the sprite is not exactly on the point, so
            // the drift usually lasts about 69 frames. Each frame scale grows by deltaTime and
            // alpha drops by twice deltaTime.
            if (Vector3.Distance(continuesPoints[currentPos], img.transform.position) > float.Epsilon)
            {
                currentPos++;
            }
            yield return new WaitForEndOfFrame();
        }
        StartParticle(false);
        callBack?.Invoke();
    }

}
