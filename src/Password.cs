/*
 * Presents a number challenge that unlocks the parent zone. GenerateCode clears the input state,
 * fills code and hint_text through one of three generators, and spawns one dot per expected digit.
 * Input calls OnDown on press and OnUp with a digit on release; OnUp fills the next dot, and
 * CheckResult compares the typed string with code. A match calls
 * ParentZone_Controller._instance.PasswordCorrect, and a failed entry regenerates a new challenge.
 * In the hold variant, Update measures how long the press lasts between OnDown and OnUp.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Password : MonoBehaviour
{
    public GameObject dot_prefab;
    public Transform content;
    public Text hint_text;
    /// <summary>
    /// The English defaults are replaced with localized words in OnEnable; Words indexes this array
    /// by digit.
    /// </summary>
    private string[] numbers = new[] { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
    private GameObject[] dots_hold;

    private string code;
    private string userCode;
    /// <summary>
    /// timer is the number of seconds requested in hold mode, and usertimer is the measured press
    /// time.
    /// </summary>
    private int timer;
    private float usertimer;
    private bool isTimerOn;
    /// <summary>
    /// When true, CheckResult uses the timed hold rules instead of plain string matching.
    /// </summary>
    private bool timerPass;

    public RectTransform num_holder;

    // Use this for initialization
    void OnEnable()
    {
        // Runs on every enable, so each time the panel appears it gets a fresh challenge in the
        // current language.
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

    void GenerateCode()
    {
        isTimerOn = false;
        timerPass = false;
        timer = 0;
        usertimer = 0;
        code = string.Empty;
        userCode = string.Empty;
        hint_text.text = string.Empty;

        int random = Random.Range(0, 3);
        random = 0;
        switch (random)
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

    void SpawnDots()
    {
        // Destroys the previous challenge's dots so that only the new ones remain.
        if (dots_hold != null)
        {
            for (int i = 0; i < dots_hold.Length; i++)
            {
                Destroy(dots_hold[i]);
            }
        }

        // One dot per character of code, so the number of dots shows how many digits are expected.
        dots_hold = new GameObject[code.Length];

        for (int i = 0; i < code.Length; i++)
        {
            dots_hold[i] = Instantiate(dot_prefab, content);
            dots_hold[i].transform.localScale = Vector3.one;
        }

    }

    void Hold()
    {
        timerPass = true;
        // Random.Range with ints excludes the maximum, so the hold time is 2 to 4 seconds and the
        // digit is 0 to 9.
        int n = Random.Range(2, 5);
        timer = n;

        int c = Random.Range(0, 10);
        code = c.ToString();

        // In right-to-left languages the hint pieces are joined in reverse order.
        if (!TextsHolder._instance.RTL)
            hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_hold") + " " + code + " " + TextsHolder._instance.GetTextForKey("prz_9_for") + " " + timer + " " + TextsHolder._instance.GetTextForKey("prz_9_seconds");
        else
            hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_seconds") + " " + timer + " " + TextsHolder._instance.GetTextForKey("prz_9_for") + " " + code + " " + TextsHolder._instance.GetTextForKey("prz_9_hold");
    }
    void Words()
    {
        // Builds a code of 2 or 3 random digits and spells them out. For example, digits 4 and 7
        // give code "47" and a hint of the prz_9_its text followed by the localized words for four
        // and seven.
        int n = Random.Range(2, 4);

        if (!TextsHolder._instance.RTL)
            hint_text.text = TextsHolder._instance.GetTextForKey("prz_9_its") + " ";
        else
            hint_text.text = " " + TextsHolder._instance.GetTextForKey("prz_9_its");
        for (int i = 0; i < n; i++)
        {
            int c = Random.Range(0, 10);
            code += c.ToString();

            if (i < n - 1)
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
    /// Sets code to the answer of a random sum, difference or product. For example, a sum with
    /// result 30 and a = 12 shows "12 + 18 = ?" with code "30". A product uses factors 1 to 9, so
    /// its answer is at most 81.
    /// </summary>
    void Calculator()
    {
        int random = Random.Range(0, 3);
        int a = 0, b = 0, result = 0;
        switch (random)
        {
            case 0:
                result = Random.Range(1, 50);
                a = Random.Range(0, result + 1);
                b = result - a;
                code = (a + b).ToString();
                hint_text.text = a + " + " + b + " = ?";
                break;

            case 1:
                result = Random.Range(1, 50);
                a = Random.Range(0, result + 1);
                b = result - a;
                // Swapping puts the larger number first, so the answer is never negative; 12 and
                // 18 become "18 - 12 = ?" with code "6".
                if (a < b)
                {
                    int t = a;
                    a = b;
                    b = t;
                }
                code = (a - b).ToString();
                hint_text.text = a + " - " + b + " = ?";
                break;

            case 2:
                a = Random.Range(1, 10);
                b = Random.Range(1, 10);
                code = (a * b).ToString();
                hint_text.text = a + " * " + b + " = ?";
                break;
        }
    }

    /// <summary>
    /// Starts timing only in hold mode.
    /// </summary>
    public void OnDown()
    {
        if (timerPass)
            isTimerOn = true;
    }

    public void OnUp(string value)
    {
        // Stops the timer before checking, so the hold branch of CheckResult sees isTimerOn as
        // false.
        isTimerOn = false;

        userCode += value;
        // Fills the dot for the digit just entered; this needs userCode to be no longer than the
        // number of dots.
        dots_hold[userCode.Length - 1].GetComponent<Password_Dot>().SetDotActive(true);
        CheckResult();
    }

    void Update()
    {
        if (isTimerOn)
            usertimer += Time.deltaTime;
    }

    void CheckResult()
    {
        if (!timerPass)
        {
            // A partial but wrong entry waits for more digits; only an entry of full length that
            // does not match regenerates the challenge.
            if (userCode == code)
            {
                ParentZone_Controller._instance.PasswordCorrect();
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
            if (!isTimerOn)
            {
                if (userCode == code)
                {
                    // The press must last from one second less to two seconds more than requested;
                    // with timer = 3, a press of 2 to 5 seconds is accepted.
                    if (usertimer >= timer - 1 && usertimer <= timer + 2)
                    {
                        ParentZone_Controller._instance.PasswordCorrect();
                    }
                    else
                    {
                        GenerateCode();
                    }
                }
                else
                {
                    GenerateCode();
                }
            }
        }
    }

}
