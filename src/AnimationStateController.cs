/*
 * Switches a set of inspector-linked scene effects on or off from one call. ActivateAnimation
 * passes its single flag to every assigned piece in turn. Audio sources and car scripts are
 * enabled or disabled, the Animator receives a Play or Stop trigger, and plain objects are shown
 * or hidden. The tween controllers are played or stopped. Unassigned fields are skipped, so one
 * component can serve scenes that use only a few of these pieces.
 */
using UnityEngine;

/// <summary>
/// Скрипт класса для управления анимацией
/// </summary>
public class AnimationStateController : MonoBehaviour
{
    public AudioSource audioSrc;
    public AudioSource audioSrc2;
    public Animator animatorComponent;
    public GameObject animationObject;
    public GameObject animationObject2;
    public FloatingAnimation floatingAnimation;
    /// <summary>
    /// Read for its Length without a null check, so the array must exist even when it is empty.
    /// </summary>
    public CarAnimation[] carAnimations;
    public BoatOnPond boatPondAnimation;
    public MetroAnimation metroAnim;
    public PenguinJumpAnimation penguinAnim;
    public PenguinsController penguinsControl;
    public PCLinesController pcAnim;
    public CatAnimationController catControl;
    public ChemicalsController chemicalsAnim;
    public Elevator elevatorAnim;
    public TreesController treesAnim;

    [ContextMenu("do it")]
    // Метод для включения или выключения анимации
    public void ActivateAnimation(bool activate = true)
    {
        // Unity's object truth test is false for unassigned or destroyed references, which is what
        // lets each optional link below be left empty.
        if (audioSrc)
            audioSrc.enabled = activate;
        if (audioSrc2)
            audioSrc2.enabled = activate;

        if (animatorComponent)
        {
            if (activate)
            {
                // Play and Stop are Animator trigger names, so the controller must define
                // parameters spelled exactly this way.
                animatorComponent.SetTrigger("Play");
                
                // Only on activation, a BigBaloonAnimation on the Animator's object is marked
                // active, which makes its OnEnable call Say the next time that object is enabled.
                // Deactivation leaves the flag as it is.
                var inComp = animatorComponent.GetComponent<BigBaloonAnimation>();
                if (inComp != null)
                    inComp.IsActive = true;
            }
            else
                animatorComponent.SetTrigger("Stop");
        }

        if (animationObject)
            animationObject.SetActive(activate);

        if (animationObject2)
            animationObject2.SetActive(activate);

        if (floatingAnimation)
        {
            if (activate)
                floatingAnimation.PlayTweener();
            else
                floatingAnimation.PauseTweener();
        }

        // Cars are switched through each component's enabled flag, which turns their Unity
        // per-frame callbacks on or off.
        if (carAnimations.Length > 0)
            foreach (var item in carAnimations)
            {
                item.enabled = activate;
            }

        if (boatPondAnimation)
        {
            if (activate)
                boatPondAnimation.PlaySeq();
            else
                boatPondAnimation.StopSeq();
        }

        if (metroAnim)
        {
            if (activate)
                metroAnim.PlaySeq();
            else
                metroAnim.StopSeq();
        }

        if (penguinAnim)
        {
            if (activate)
                penguinAnim.PlaySeq();
            else
                penguinAnim.StopSeq();
        }

        if (penguinsControl)
        {
            if (activate)
                penguinsControl.PlaySeq();
            else
                penguinsControl.StopSeq();
        }

        if (pcAnim)
        {
            if (activate)
                pcAnim.PlaySeq();
            else
                pcAnim.StopSeq();
        }

        if (catControl)
        {
            if (activate)
                catControl.PlaySeq();
            else
                catControl.StopSeq();
        }

        if (chemicalsAnim)
        {
            if (activate)
                chemicalsAnim.PlaySeq();
            else
                chemicalsAnim.StopSeq();
        }

        if (elevatorAnim)
        {
            if (activate)
                elevatorAnim.PlaySeq();
            else
                elevatorAnim.StopSeq();
        }

        if (treesAnim)
        {
            if (activate)
                treesAnim.PlaySeq();
            else
                treesAnim.StopSeq();
        }
    }
}
