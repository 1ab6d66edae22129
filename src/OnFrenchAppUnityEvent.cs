/*
 * At start raises one of two inspector-set events, depending on whether TextsHolder._instance
 * marks the French version.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnFrenchAppUnityEvent : MonoBehaviour
{
    public UnityEvent OnFrechApp;
    public UnityEvent OnNotFrechApp;

    void Start()
    {
        if(TextsHolder._instance.FrenchVersion)
        {
            OnFrechApp.Invoke();
        }
        else
        {
            OnNotFrechApp.Invoke();
        }
    }
}
