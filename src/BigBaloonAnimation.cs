/*
 * Sets the Animator's isOpne flag when the object is enabled, but only while IsActive holds.
 * AnimationStateController sets IsActive, and a handler on SpawnAndControll.S.onChildChanged
 * clears it; Awake adds that handler and OnDestroy removes it.
 */
using UnityEngine;

public class BigBaloonAnimation : MonoBehaviour
{
    public Animator anim;

    public bool IsActive;

    private void Awake()
    {
        anim = GetComponent<Animator>();

        if (SpawnAndControll.S != null)
            SpawnAndControll.S.onChildChanged += OnChildChanged;
    }

    void OnChildChanged()
    {
        IsActive = false;
    }

    private void OnDestroy()
    {
        if (SpawnAndControll.S != null)
            SpawnAndControll.S.onChildChanged -= OnChildChanged;
    }

    private void OnEnable()
    {
        if (IsActive)
            Say();
    }

    public void Say()
    {
        anim.SetBool("isOpne", true);
    }
}
