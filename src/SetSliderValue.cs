/*
 * Copies one slider's value onto the other, one method per direction, so either slider can drive
 * the pair.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SetSliderValue : MonoBehaviour
{

    public Slider sliderOne;
    public Slider sliderTwo;

    public void SetSliderOne()
    {
        sliderOne.value = sliderTwo.value;
    }

    public void SetSliderTwo()
    {
        sliderTwo.value = sliderOne.value;
    }
}
