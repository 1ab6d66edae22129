/*
 * Gates an action behind a small challenge. Each time the component is enabled it builds a random
 * code with a matching hint and spawns one dot per digit. OnUp appends the pressed digit, lights
 * the next dot and calls CheckResult, which on a match runs the configured action and hides the
 * popup, and on a complete wrong entry makes a new challenge. The held-digit variant also requires
 * the press to last roughly the requested number of seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubPassword : MonoBehaviour
{
    /// <summary>
    /// 0 subscribes, 1 calls FacebookLogin(true), and 2 closes the interaction menu and calls
    /// FacebookLogin(false).
    /// </summary>
    public int action;
    public GameObject dot_prefab;
    public Transform content;
    public Text hint_text;
    GameObject[] dots_hold;

    string code;
    string userCode;

    /// <summary>
    /// timer is the requested hold length in seconds. usertimer accumulates time while a key is
    /// held (isTimerOn). timerPass marks the hold challenge.
    /// </summary>
    int timer;
    float usertimer;
    bool isTimerOn;
    bool timerPass;

   
    /// <summary>
    /// The array index is the digit itself. OnEnable replaces the entries with localized words,
    /// which Words uses in its hint.
    /// </summary>
    string[] numbers = new string[] { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };

    void OnEnable()
    {
        numbers[0] = TextsHolder._instance.GetTextForKey("prz_9_zero");
        numbers[1] = TextsHolder._instance.GetTextForKey("prz_9_one");
        numbers[2] = TextsHolder._instance.GetTextForKey("prz_9_two");
        numbers[3] = TextsHolder._instance.GetTextForKey("prz_9_three");
        numbers[4] = TextsHolder._instance.GetTextForKey("prz_9_four");
        numbers[5] = TextsHolder._instance.GetTextForKey("prz_9_five");
        numbers[6] = TextsHolder._instance.GetTextForKey("prz_9_six");
        numbers[7] = TextsHolder._instance.GetTextForKey("prz_9_seven");
        numbers[8] = TextsHolder._instance.GetTextForKey("prz_9_eight");
        numbers[9] = TextsHolder._instance.GetTextForKey("prz_9_nine");

        GenerateCode();
    }

    /// <summary>
    /// Resets all input and timing state before a new challenge is built, so leftover input never
    /// carries over.
    /// </summary>
    void GenerateCode()
    {
        isTimerOn = false;
        timerPass = false;

        timer = 0;
        usertimer = 0;

        code = string.Empty;
        userCode = string.Empty;
        hint_text.text = string.Empty;

        int challenge = Random.Range(0, 3);

        // The random pick is replaced with 0, so only Calculator runs.
        challenge = 0;

        switch (challenge)
        {
            case 0:
                Calculator();
                break;
            case 1:
                Words();
                break;
            case 2:
                Hold();
                break;
            default:
                break;
        }

        SpawnDots();
    }

    /// <summary>
    /// Replaces the previous dots with one per code digit. For example, code "42" gives two dots.
    /// </summary>
    void SpawnDots()
    {
        if (dots_hold != null)
            for (int i = 0; i < dots_hold.Length; i++)
                Destroy(dots_hold[i]);

        dots_hold = new GameObject[code.Length];
        for (int i = 0; i < code.Length; i++)
        {
            dots_hold[i] = Instantiate(dot_prefab, content);
            dots_hold[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Picks one digit and a hold length of 2 to 4 seconds, since the upper bound is exclusive.
    /// </summary>
    void Hold()
    {
        timerPass = true;

        int t = Random.Range(2, 5);
        timer = t;
        int c = Random.Range(0, 10);
        code = c.ToString();
        if (!TextsHolder._instance.RTL)
            hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_hold") + " " + code + " " + TextsHolder._instance.GetTextForKey("prz_9_for") + " " +
                           timer.ToString() + " " + TextsHolder._instance.GetTextForKey("prz_9_seconds");
        else
            hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_seconds") + " " + timer.ToString() + " " + TextsHolder._instance.GetTextForKey("prz_9_for") + " " +
             code + " " + TextsHolder._instance.GetTextForKey("prz_9_hold");
    }

    /// <summary>
    /// Picks 2 or 3 digits and lists their localized words separated by commas. For right-to-left
    /// text each word is prepended. PadLeft to the string's own length leaves it unchanged.
    /// </summary>
    void Words()
    {
        int l = Random.Range(2, 4);

        if (!TextsHolder._instance.RTL)
            hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_its") + " ";
        else
                                hint_text.text = " " + TextsHolder._instance.GetTextForKey("prz_9_its");

        for (int i = 0; i < l; i++)
        {
            int c = Random.Range(0, 10);
            code += c.ToString();

            if (i < l - 1)
            {
                if (!TextsHolder._instance.RTL)
                    hint_text.text += numbers[c] + ", ";
                else
                    hint_text.text = " ," + numbers[c] + hint_text.text.PadLeft(hint_text.text.Length, '0');
            }
            else
            {
                if (!TextsHolder._instance.RTL)
                    hint_text.text += numbers[c];
                else
                    hint_text.text = numbers[c] + hint_text.text.PadLeft(hint_text.text.Length, '0');
            }
        }


    }

    /// <summary>
    /// For addition the code is the sum, from 1 to 49: sum 12 with num1 5 gives "5 + 7 = ?" and
    /// code "12". Subtraction swaps the operands so the larger comes first and the result is never
    /// negative: 5 and 7 give "7 - 5 = ?" and code "2". Multiplication of 1 to 9 by 1 to 9 gives
    /// codes up to "81".
    /// </summary>
    void Calculator()
    {
        int act = Random.Range(0, 3);
        int num1 = 0;
        int num2 = 0;
        int sum = 0;

        switch (act)
        {
            case 0:
                sum = Random.Range(1, 50);

                num1 = Random.Range(0, sum + 1);
                num2 = sum - num1;

                code = (num1 + num2).ToString();
                hint_text.text = num1.ToString() + " + " + num2.ToString() + " = ?";
                break;
            case 1:

                sum = Random.Range(1, 50);

                num1 = Random.Range(0, sum + 1);
                num2 = sum - num1;
                if (num1 < num2)
                {
                    int temp = num1;
                    num1 = num2;
                    num2 = temp;
                }

                code = (num1 - num2).ToString();
                hint_text.text = num1.ToString() + " - " + num2.ToString() + " = ?";

                break;
            case 2:
                num1 = Random.Range(1, 10);
                num2 = Random.Range(1, 10);

                code = (num1 * num2).ToString();
                hint_text.text = num1.ToString() + " * " + num2.ToString() + " = ?";
                break;
            default:
                break;
        }

        
    }

    /// <summary>
    /// Timing starts only for the hold challenge.
    /// </summary>
    public void OnDown()
    {
        if (timerPass)
        {
            isTimerOn = true;
        }
    }

    /// <summary>
    /// The dot index equals the input length minus one. Input never grows past the code length,
    /// because CheckResult clears it by regenerating once the length is reached.
    /// </summary>
    public void OnUp(string value)
    {
        isTimerOn = false;

        userCode += value;

        dots_hold[userCode.Length - 1].GetComponent<Password_Dot>().SetDotActive(true);

        CheckResult();
    }


    void Update()
    {
        if (isTimerOn)
            usertimer += Time.deltaTime;
    }

    /// <summary>
    /// Partial input waits: with code "12", entering "1" keeps waiting, "12" runs the action and
    /// "13" regenerates. state only suppresses the subscribe action. In hold mode, after release
    /// the digit must match and the held time must fall in timer-1 to timer+2, so a 3-second
    /// request accepts 2 to 5 seconds.
    /// </summary>
    void CheckResult(int state = 0)
    {
        if (!timerPass)
        {
            if (userCode == code)
            {
                if (action == 0)
                {
                    if(state == 0)
                        Subscribe_PopUp.instance.SubscribeNow();
                }
                else if (action == 1)
                {
                    SocialLogin._instance.FacebookLogin(true);
                }
                else if(action == 2)
                {
                    UIManager.instance.InteractionMenu1(false);
                    SocialLogin._instance.FacebookLogin(false);
                }
                    

                Subscribe_PopUp.instance.SubPassword_PopUp_Show(false);
                return;
            }
            else
            {
                if (userCode.Length >= code.Length)
                    GenerateCode();
            }
        }
        else
        {
            if (!isTimerOn)
            {
                if (userCode == code && usertimer >= timer - 1 && usertimer <= timer + 2)
                {
                    if (action == 0)
                    {
                        Subscribe_PopUp.instance.SubscribeNow();
                    }
                    else if (action == 1)
                    {
                        SocialLogin._instance.FacebookLogin(true);
                    }
                    else if (action == 2)
                    {
                        UIManager.instance.InteractionMenu1(false);
                        SocialLogin._instance.FacebookLogin(false);
                    }

                    Subscribe_PopUp.instance.SubPassword_PopUp_Show(false);
                    return;
                }
                else
                    GenerateCode();
            }
        }
    }
}
