/*
 * On each enable with overEleven set, relabels the twelve ruler marks as 10 to 21. Otherwise the
 * labels keep their text, and nothing restores them if overEleven is later cleared while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ruler : MonoBehaviour
{
    public Text  zero;
    public Text  one;
    public Text  two;
    public Text  three;
    public Text  four;
    public Text  five;
    public Text  six;
    public Text  seven;
    public Text  eight;
    public Text  nine;
    public Text  ten;
    public Text eleven;

    public bool overEleven;

    private void OnEnable()
    {
        if (overEleven)
        {
            zero.text = "10";
            one.text = "11";
            two.text = "12";
            three.text = "13";
            four.text = "14";
            five.text = "15";
            six.text = "16";
            seven.text = "17";
            eight.text = "18";
            nine.text = "19";
            ten.text = "20";
            eleven.text = "21";
        }
    }
}
