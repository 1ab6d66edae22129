/*
 * Presents a small keypad challenge that must be answered before an action runs; the action field
 * selects it. Action 0 quits the app, action 1 calls FacebookLogin(true), and action 2 calls
 * InteractionMenu1(false) and then FacebookLogin(false). GenerateCode resets all state, builds a
 * code with its hint, and spawns one dot per code character. Each OnUp appends a key, lights the
 * next dot and starts CheckResult, and a wrong answer regenerates the challenge. The Hold variant
 * also times the press between OnDown and OnUp through Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class QuitPassword : MonoBehaviour
{
    public int action; // 0 - exit, 1 - fb/tw Login, 2 - video pass
    public GameObject dot_prefab;
    public Transform content;
    public Text hint_text;

    /// <summary>
    /// One dot object per code character. OnUp indexes it by userCode.Length - 1, so it must be
    /// rebuilt whenever the code changes.
    /// </summary>
    GameObject[] dots_hold;

    string code;
    string userCode;
    /// <summary>
    /// timer is the target hold time in whole seconds and usertimer is the measured hold. timerPass
    /// marks the Hold variant, and isTimerOn is true while a key is down in it.
    /// </summary>
    int timer;
    float usertimer;
    bool isTimerOn;
    bool timerPass;

    public GameObject loadingScreen;
    public Sprite EngEndSprite;
    public Sprite HEEndSprite;
    public Sprite FREndSprite;

    private string curString;
    public Image goodbuyImage;

    /// <summary>
    /// Reloads the digit words from the text table on every enable, then builds a new challenge;
    /// Words uses these words in its hint.
    /// </summary>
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
    /// Default English digit words indexed by digit value; OnEnable overwrites all ten.
    /// </summary>
    private string[] numbers = new string[] {"Zero", "One", "Two", "Three",
        "Four", "Five", "Six", "Seven", "Eight", "Nine"
    };

    /// <summary>
    /// Clears the answer, timers and hint before building, so a regenerated challenge never
    /// inherits a partial answer.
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

        int rand = Random.Range(0, 3); //0-2
        rand = 0;
        switch (rand)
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
        }

        SpawnDots();
    }

    /// <summary>
    /// Destroys the previous dots and spawns one per code character; for example, a code of "42"
    /// gives two dots.
    /// </summary>
    void SpawnDots()
    {
        if (dots_hold != null)
        {
            for (int i = 0; i < dots_hold.Length; i++)
            {
                Destroy(dots_hold[i]);
            }
        }

        dots_hold = new GameObject[code.Length];
        for (int i = 0; i < code.Length; i++)
        {
            dots_hold[i] = Instantiate(dot_prefab, content) as GameObject;
            dots_hold[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Picks a target of 2 to 4 seconds and a single digit, since the integer Range excludes its
    /// upper bound. In RTL mode the hint's word order is reversed.
    /// </summary>
    void Hold()
    {
        timerPass = true;
        int r = Random.Range(2, 5); //2-4
        timer = r;
        int code1 = Random.Range(0, 10);
        code = code1.ToString();
        if (!TextsHolder._instance.RTL) hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_hold") + " " + code + " " + TextsHolder._instance.GetTextForKey("prz_9_for") + " " + timer.ToString() + " " + TextsHolder._instance.GetTextForKey("prz_9_seconds");
        else hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_seconds") + " " + timer.ToString() + " " + TextsHolder._instance.GetTextForKey("prz_9_for") + " " + code + " " + TextsHolder._instance.GetTextForKey("prz_9_hold");
    }

    /// <summary>
    /// Builds a two- or three-digit code and spells it out in words. In RTL mode each new word,
    /// with its comma, is placed in front of the existing text, so the finished string reads in
    /// order from right to left.
    /// </summary>
    void Words()
    {
        int ran = Random.Range(2, 4);
        if (!TextsHolder._instance.RTL) hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_its") + " ";
        else hint_text.text = " " + TextsHolder._instance.GetTextForKey("prz_9_its");

        for (int i = 0; i < ran; i++)
        {
            int rand = Random.Range(0, 10);
            code = code + rand;
            if (i < ran - 1)
            {
                if (!TextsHolder._instance.RTL)
                {
                    hint_text.text = hint_text.text + numbers[rand] + ", ";
                }
                else
                {
                    hint_text.text = " ," + numbers[rand] + hint_text.text.PadLeft(hint_text.text.Length, '0');
                }
            }
            else
            {
                if (!TextsHolder._instance.RTL)
                {
                    hint_text.text = hint_text.text + numbers[rand];
                }
                else
                {
                    hint_text.text = numbers[rand] + hint_text.text.PadLeft(hint_text.text.Length, '0');
                }
            }
        }
    }

    /// <summary>
    /// Each case builds an arithmetic task whose result is the code. Addition splits a total of 1
    /// to 49 into two parts: a total of 30 with num1 = 12 gives "12 + 18 = ?" and code "30".
    /// Subtraction reuses that split and swaps the parts so the larger comes first, keeping the
    /// answer non-negative: 12 and 18 become "18 - 12 = ?" with code "6". Multiplication uses
    /// factors from 1 to 9.
    /// </summary>
    void Calculator()
    {
        int rand = Random.Range(0, 3); //0-2
        int num1 = 0;
        int num2 = 0;
        int num3 = 0;
        switch (rand)
        {
            case 0:
                num3 = Random.Range(1, 50);
                num1 = Random.Range(0, num3 + 1);
                num2 = num3 - num1;
                code = (num1 + num2).ToString();
                hint_text.text = num1.ToString() + " + " + num2.ToString() + " = " + "?";
                break;

            case 1:
                num3 = Random.Range(1, 50);
                num1 = Random.Range(0, num3 + 1);
                num2 = num3 - num1;
                if (num1 < num2)
                {
                    int temp = num1;
                    num1 = num2;
                    num2 = temp;
                }
                code = (num1 - num2).ToString();
                hint_text.text = num1.ToString() + " - " + num2.ToString() + " = " + "?";
                break;

            case 2:
                num1 = Random.Range(1, 10);
                num2 = Random.Range(1, 10);
                code = (num1 * num2).ToString();
                hint_text.text = num1.ToString() + " * " + num2.ToString() + " = " + "?";
                break;
        }
    }

    /// <summary>
    /// Starts timing only in the Hold variant; Update then adds frame time while isTimerOn is set.
    /// </summary>
    public void OnDown()
    {
        if (timerPass) isTimerOn = true;
    }

    /// <summary>
    /// Called once per key with its digit. The key is appended before the dot is lit, so the first
    /// key lights dot 0.
    /// </summary>
    public void OnUp(string value)
    {
        isTimerOn = false;
        userCode = userCode + value;
        dots_hold[userCode.Length - 1].GetComponent<Password_Dot>().SetDotActive(true);
        StartCoroutine(CheckResult());
    }

    void Update()
    {
        if (isTimerOn) usertimer = usertimer + Time.deltaTime;
    }

    public void CloseWindows()
    {
        StatsBar.instance.ShowStatsBar();
    }

    /// <summary>
    /// Compares userCode with code after each key. Without timing, a match runs the action and
    /// hides the password pop-up. A mismatch regenerates only once the answer has reached the
    /// code's length, so a partial answer waits for more keys. With timing, the single key must
    /// match and the hold must fall between timer - 1 and timer + 2 seconds; a target of 3 accepts
    /// 2 to 5. Any other outcome regenerates.
    /// </summary>
    IEnumerator CheckResult(int state = 0)
    {

        if (!timerPass)
        {
            if (userCode == code)
            {
                switch (action)
                {
                    // quit the application
                    case 0:
                        {
                            // Quitting shows the loading screen with a goodbye sprite for the
                            // current language, then waits one frame before Application.Quit.
                            if (state == 0)
                            {
                                Debug.Log("we are out man");

                                loadingScreen.SetActive(true);
                                switch (LanguageDataSingleton.S._language)
                                {
                                    case Language.hebrew:
                                        goodbuyImage.sprite = HEEndSprite;
                                        break;
                                    case Language.english:
                                        goodbuyImage.sprite = EngEndSprite;
                                        break;
                                    case Language.french:
                                        goodbuyImage.sprite = FREndSprite;
                                        break;
                                }

                                yield return null;
                                Application.Quit();
                            }

                            break;
                        }
                    // login via fb/tw
                    case 1:
                        {
                            SocialLogin._instance.FacebookLogin(true);
                            break;
                        }
                    // password window
                    case 2:
                        {
                            UIManager.instance.InteractionMenu1(false);
                            SocialLogin._instance.FacebookLogin(false);
                            break;
                        }
                }

                Subscribe_PopUp.instance.SubPassword_PopUp_Show(false);
            }
            else
            {
                if (userCode.Length >= code.Length)
                {
                    GenerateCode();
                }
            }
        }
        else
        {
            // The check is skipped while the key is still held down.
            if (!isTimerOn)
            {
                if (userCode == code && usertimer >= timer - 1 && usertimer <= timer + 2)
                {
                    switch (action)
                    {
                        // quit the application
                        case 0:
                            {
                                Debug.Log("we are out man");
                                Application.Quit();
                                break;
                            }
                        // login via fb/tw
                        case 1:
                            {
                                SocialLogin._instance.FacebookLogin(true);
                                break;
                            }
                        // password window
                        case 2:
                            {
                                UIManager.instance.InteractionMenu1(false);
                                SocialLogin._instance.FacebookLogin(false);
                                break;
                            }
                    }

                    Subscribe_PopUp.instance.SubPassword_PopUp_Show(false);
                }
                else
                {
                    GenerateCode();
                }
            }
        }
    }
}
