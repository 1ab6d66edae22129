/*
 * Drives the tracing of one letter, digit or shape. It loads the character's segment data, enables
 * one segment renderer at a time for tracing, and shows all segments as back guides. Each finished
 * segment runs EndOfTrace, which starts the avatar animation; its callback EndOfAnimation opens
 * the next segment or, after the last, hands control to the scene's logic object. Two-digit
 * numbers take two passes, with wasFirstDigit choosing the left or right digit and a 3.4-unit
 * offset. A failure costs a star and plays a mistake sound.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LetterHandler : MonoBehaviour
{
    public List<SegmentLetterRenderer> segments;
    public List<SegmentLetterRenderer> backSegments;
    /// <summary>
    /// Key of the character or shape to trace; being static it survives the scene reload in
    /// OnClick, and in Start a length over 2 marks a shape name.
    /// </summary>
    public static string keyforLetter = "circle";
    /// <summary>
    /// Full number set by SetNumber; while empty, EndOfAnimation ends after the last segment
    /// instead of starting a second-digit pass.
    /// </summary>
    private string number = String.Empty;

    /// <summary>
    /// Shift added to the character's points for two-digit numbers, 3.4 left for the first digit
    /// and 3.4 right for the second, undone in EndOfShape.
    /// </summary>
    private Vector3 offsetNumber = Vector3.zero;
    /// <summary>
    /// Index of the segment being traced within the current character.
    /// </summary>
    private int currentLetter;
    public RealisticPencil finger;
    public ImageOnLetter image;
    public ColliderHelper colliderHelper;
    public LetterDot letterDot;
    public LetterPointsConfig config;
    private Letter letter;
    public LineRenderer backLetter;
    public TextMesh textMesh;
    public TextMesh textMesh1;
    public TextMesh textMesh2;


    public bool isShape = false;
    public bool showShapeMaterial = false;
    public Material shapeMaterial;

    public Material backMaterial;

    public GameObject hint;

    /// <summary>
    /// Static switch that makes the back guide partly visible and lets SetLetter trim segment
    /// renderers and save the config as JSON.
    /// </summary>
    public static bool isToAddNewLetters = false;

    public GameObject[] shapes;
    
    void Start()
    {
        textMesh = textMesh1;
        wasFirstDigit = false;
        for (int i = 0; i < shapes.Length; i++)
        {
            shapes[i].SetActive(false);
        }

        SetScaleAvatar();

        // Shape material alpha becomes either 1 or 0, so the segments Start gives it to are drawn
        // or invisible.
        if (showShapeMaterial)
            shapeMaterial.color = new Color(shapeMaterial.color.r, shapeMaterial.color.g, shapeMaterial.color.b, 1f);
        else
            shapeMaterial.color = new Color(shapeMaterial.color.r, shapeMaterial.color.g, shapeMaterial.color.b, 0f);
            
        if (isToAddNewLetters)
        {
            backMaterial.color = new Color(backMaterial.color.r, backMaterial.color.g, backMaterial.color.b, 0.3f);
            // In the 123Trace scene the key goes through SetNumber, which handles one or two
            // digits; other scenes trace it directly.
            if (SceneManager.GetActiveScene().name == "123Trace")
            {
                SetNumber(keyforLetter);
            }
            else
            {
                SetLetter(keyforLetter);
            }
            // Keys longer than two characters are shape names, so the text is hidden and every
            // segment draws with the shape material.
            if (keyforLetter.Length > 2)
            {
                textMesh.gameObject.SetActive(false);
                for (int i = 0; i < segments.Count; i++)
                {
                    segments[i].GetComponent<LineRenderer>().material = shapeMaterial;
                }
            }
        }
        else
            backMaterial.color = new Color(backMaterial.color.r, backMaterial.color.g, backMaterial.color.b, 0f);
    }

    private Sequence hintPath;

    private void ShowShape()
    {
        var i = 0;
        for (i = 0; i < shapes.Length; i++)
        {
            shapes[i].gameObject.SetActive(false);
        }

        // Each shape name maps to a fixed slot from 0 to 10, so the shapes array order must match;
        // any other key leaves all shapes hidden.
        switch (keyforLetter)
        {
            case "circle":
                shapes[0].SetActive(true);
                break;
            case "ellipse":
                shapes[1].SetActive(true);
                break;
            case "hexagon":
                shapes[2].SetActive(true);
                break;
            case "octagon":
                shapes[3].SetActive(true);
                break;
            case "pentagon":
                shapes[4].SetActive(true);
                break;
            case "rectangle":
                shapes[5].SetActive(true);
                break;
            case "rhombus":
                shapes[6].SetActive(true);
                break;
            case "square":
                shapes[7].SetActive(true);
                break;
            case "star":
                shapes[8].SetActive(true);
                break;
            case "trapezium":
                shapes[9].SetActive(true);
                break;
            case "triangle":
                shapes[10].SetActive(true);
                break;
            default:
                break;
        }
    }

    private void SetScaleAvatar()
    {
        Vector3 scale = Vector3.one * 0.8f;
        // Four avatar ids have their own scale and all others use 0.8; the sprite loads from
        // Resources at Avatars/Avatar plus the id.
        switch (ChildData.avatarId)
        {
            case 4:
                scale = Vector3.one * 0.68f;
                break;
            case 9:
                scale = Vector3.one * 0.614f;
                break;
            case 14:
                scale = Vector3.one * 0.872f;
                break;
            case 21:
                scale = Vector3.one * 0.904f;
                break;
        }

        image.SetSprite(Resources.Load<Sprite>("Avatars/Avatar" + ChildData.avatarId.ToString()), scale);
    }

    public void OnClick(Text t)
    {
        // Keeps only the first character of the button text, then reloads the current scene, whose
        // Start reads the static key.
        keyforLetter = t.text.ToCharArray()[0].ToString();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// True while a two-digit number is traced; it stops SetLetter from resetting the finger or
    /// hiding the second text between digits.
    /// </summary>
    private bool isSecondDigitStyle;
    
    public void SetNumber(string _keyforLetter)
    {
        Debug.Log("_keyforNumber: " + _keyforLetter);
        number = _keyforLetter;
        var camPos = Camera.main.transform.position;
        // Two digits move the camera to x 0.14 and fill both texts; one digit uses x -0.1 and
        // hides the second text.
        if(_keyforLetter.Length == 2)
        {
            Camera.main.transform.position = new Vector3(0.14f, camPos.y, camPos.z);
            isSecondDigitStyle = true;
            textMesh.text = _keyforLetter[0].ToString();
            textMesh2.text = _keyforLetter[1].ToString();
        }
        else
        {
            isSecondDigitStyle = false;
            offsetNumber = Vector3.zero;
            Camera.main.transform.position = new Vector3(-0.1f, camPos.y, camPos.z);
            textMesh2.gameObject.SetActive(false);
        }
        
        if(_keyforLetter.Length == 2)
        {
            textMesh1.gameObject.SetActive(true);
            textMesh2.gameObject.SetActive(true);
            // For "12", the first pass traces 1 shifted 3.4 left; the second, started from
            // EndOfAnimation, switches textMesh to textMesh2 and traces 2 shifted 3.4 right.
            if(!wasFirstDigit)
            {
                textMesh = textMesh1;
                offsetNumber = Vector3.left * 3.4f;
                SetLetter(_keyforLetter[0].ToString());

            }
            else
            {
                offsetNumber = Vector3.right * 3.4f;
                textMesh.text = _keyforLetter[0].ToString();
                textMesh2.text = _keyforLetter[1].ToString();
                textMesh = textMesh2;
                SetLetter(_keyforLetter[1].ToString());
            }
            return;
        }
        SetLetter(_keyforLetter);
    }
    
    public void SetLetter(string _keyforLetter)
    {
        Debug.Log("_keyforLetter: " + _keyforLetter);
        // The finger trail is fully reset except at the start of the second digit, so the first
        // digit's trace stays visible.
        if (isSecondDigitStyle)
        {
            if(!wasFirstDigit)
            {
                finger.FullReset();
            }
        }
        else
        {
            finger.FullReset();
        }
        
        if (!isSecondDigitStyle)
            textMesh2.gameObject.SetActive(false);
        keyforLetter = _keyforLetter;
        if (isShape)
        {
            ShowShape();
            textMesh.gameObject.SetActive(false);
        }
        else textMesh.gameObject.SetActive(true);

        // The loaded character is shifted by offsetNumber here, and EndOfShape shifts it back by
        // the negated offset.
        letter = LetterPointsConfig.GetConfig().GetLetter(keyforLetter);
        LetterNumberUtils.UpdateOffset(letter, offsetNumber);
        textMesh.text = keyforLetter;
        textMesh.transform.position = letter.textPosition;
        
        Debug.Log(letter.segments[0]);
        Debug.Log(segments[0]);
        // Only segment 0 is traced at first; it subscribes EndOfTrace and Fail, and the circles
        // move to its first and last control points.
        segments[0].gameObject.SetActive(true);
        segments[0].Enable(finger, colliderHelper, letterDot, letter.segments[0], false, isToAddNewLetters);
        segments[0].SubscribeAfterFinish(EndOfTrace);
        segments[0].SebuscribeToFail(Fail);
        currentLetter = 0;
        var pos = letter.segments[0].controls[0];
        // Start sits at camera z plus 0.95 and end at camera z plus 1.
        colliderHelper.start.transform.position = new Vector3(pos.x, pos.y, Camera.main.transform.position.z + 0.95f);
        var pos1 = letter.segments[0].controls[letter.segments[0].controls.Length - 1];
        pos1.z = (Camera.main.transform.position.z + 1f);
        colliderHelper.end.transform.position = pos1;
        if(_keyforLetter == "j")
        {
            textMesh.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
        else
        {
            textMesh.transform.localScale = new Vector3(0.23088429868221283f, 0.23088429868221283f, 0.23088429868221283f);
        }
        // Every segment gets a back renderer as a guide, so backSegments needs at least as many
        // entries as the character has segments.
        for(var i = 0; i < letter.segments.Count; i++)
        {
            backSegments[i].gameObject.SetActive(true);
            backSegments[i].Enable(finger, colliderHelper, letterDot, letter.segments[i], true,
                isToAddNewLetters);
        }

        // The avatar glides to the start circle, rotated to face along dots 0 and 1.
        image.SetStartPosition(colliderHelper.start.transform.position, EndStartAnimation, GetRotatationLookAt());
        if(!isToAddNewLetters) return;
        
        // Each block drops the last segment and back renderer when the character has fewer
        // segments, removing at most two per call from the shared lists.
        if(letter.segments.Count < backSegments.Count)
        {
            backSegments.RemoveAt(backSegments.Count - 1);
            segments.RemoveAt(segments.Count - 1);
        }
        if(letter.segments.Count < backSegments.Count)
        {
            backSegments.RemoveAt(backSegments.Count - 1);
            segments.RemoveAt(segments.Count - 1);
        }
        config.SaveInJson();
    }

    /// <summary>
    /// Uses the angle of the vector from dot 1 to dot 0, minus 90 degrees: for dot 0 at (0,1) and
    /// dot 1 at (0,0), atan2 gives 90 and the rotation is 0.
    /// </summary>
    private Quaternion GetRotatationLookAt()
    {
        Vector3 start = letterDot.GetPositionOfDot(0);
        Vector3 end = letterDot.GetPositionOfDot(1);
       var dir = start - end;
       dir.Normalize();
       var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
       return Quaternion.Euler(new Vector3(0f, 0f, angle - 90));
    }

    private void EndStartAnimation()
    {
    }

    

    public void ShowHint()
    {
        Debug.Log("Show hint");
        // The hint loops endlessly along the active dots at constant speed, two seconds per pass.
        var lookAt = letterDot.GetActivePosition();
        hint.gameObject.SetActive(true);
        hint.transform.position = lookAt[0];
        hint.transform.DOPath(lookAt.ToArray(), 2f, PathType.Linear, PathMode.Full3D, resolution: 10).SetEase(Ease.Linear).SetLoops(-1);
    }

    public void HideHint()
    {
        Debug.Log("Hide hint");
        hint.gameObject.SetActive(false);
        // Pauses the looping path tween rather than killing it.
        hint.transform.DOPause();
    }

    /// <summary>
    /// The scene name picks the logic object: either ABC scene, 123Trace, or otherwise the shape
    /// logic. Each path shows the hint and removes a star.
    /// </summary>
    private void Fail()
    {
        Debug.Log("Fail");
        if (SceneManager.GetActiveScene().name == "ABCTrace" || SceneManager.GetActiveScene().name == "ABCTrace-old")
        {
            ABCTraceLogic.instance.ActivateHint();
            ProgressBar._instance.LoseStar();
            // Before the last question the normal mistake sound plays; on the last one, such as
            // index 4 of 5 questions, the final sound plays.
            if (ABCTraceLogic.instance.indexOfQuestion < ABCTraceLogic.instance.gameData.questions.Length - 1)
            {
                SoundManager.instance.PlayMistake();
            }
            else
            {
                SoundManager.instance.PlayMistakeFinal();
            }
        } 
        else if (SceneManager.GetActiveScene().name == "123Trace")
        {
            NumberTraceLogic.instance.ActivateHint();
            ProgressBar._instance.LoseStar();
            if (NumberTraceLogic.instance.indexOfQuestion < NumberTraceLogic.instance.gameData.questions.Length - 1)
            {
                SoundManager.instance.PlayMistake();
            }
            else
            {
                SoundManager.instance.PlayMistakeFinal();
            }
        }
        else
        {
            ShapeTraceLogic.instance.ActivateHint();
            ProgressBar._instance.LoseStar();
            if (ShapeTraceLogic.instance.indexOfQuestion < ShapeTraceLogic.instance.gameData.questions.Length - 1)
            {
                SoundManager.instance.PlayMistake();
            }
            else
            {
                SoundManager.instance.PlayMistakeFinal();
            }
        }
    }

    private void EndOfTrace(LineRenderer line)
    {
        // If the finger trail has fewer than two points, it becomes a straight line from the start
        // circle to the end circle.
        finger.realisticFinger.transform.position = new Vector3(0, 0, 5);
        if(finger.realisticFinger.positionCount < 2)
        {
            finger.realisticFinger.positionCount = 2;
            finger.realisticFinger.SetPosition(0, colliderHelper.start.transform.position);
            finger.realisticFinger.SetPosition(1, colliderHelper.end.transform.position);
        }
        // Clears the dots and starts the move sound, which ImageOnLetter stops once the avatar
        // passes the line's end.
        letterDot.Reset();
        SoundManager.instance.PlayLetterMoveDraw();
        if (SceneManager.GetActiveScene().name == "ABCTrace" || SceneManager.GetActiveScene().name == "ABCTrace-old")
            ABCTraceLogic.instance.DeactivateHint();
        else if (SceneManager.GetActiveScene().name == "123Trace")
            NumberTraceLogic.instance.DeactivateHint();
        else ShapeTraceLogic.instance.DeactivateHint();
        image.StartAnimation(line, EndOfAnimation);
    }

    private void EndOfAnimation()
    {
        finger.Reset();
        // Hides the finished segment and enables the next one, placing its circles at fixed z
        // values of -3 and -2.9.
        segments[currentLetter].gameObject.SetActive(false);
        currentLetter++;
        if(currentLetter < letter.segments.Count)
        {
            segments[currentLetter].gameObject.SetActive(true);
            segments[currentLetter].SubscribeAfterFinish(EndOfTrace);
            segments[currentLetter].SebuscribeToFail(Fail);
            segments[currentLetter].Enable(finger, colliderHelper, letterDot, letter.segments[currentLetter], false, isToAddNewLetters);
            colliderHelper.start.transform.position = new Vector3(letter.segments[currentLetter].controls[0].x, letter.segments[currentLetter].controls[0].y, -3f);
            var pos1 = letter.segments[currentLetter].controls[letter.segments[currentLetter].controls.Length - 1];
            colliderHelper.end.transform.position = new Vector3(pos1.x, pos1.y, -2.9f);
            image.SetStartPosition(colliderHelper.start.transform.position, EndStartAnimation, GetRotatationLookAt());
        }
        else
        {
            
            // After the last segment, letters, shapes and single digits end. A two-digit number's
            // first pass sets wasFirstDigit and reruns SetNumber for the second digit, and the
            // second pass ends.
            if(number == string.Empty || !isSecondDigitStyle)
            {
                End();
            }
            else if(!wasFirstDigit)
            {
                Debug.Log(number);
                wasFirstDigit = true;
                SetNumber(number);
            }
            else
            {
                End();
            }
        }
    }

    /// <summary>
    /// Resets the finger trail and hides all three text meshes and every shape.
    /// </summary>
    public void DisableText()
    {
        finger.FullReset();
        textMesh.gameObject.SetActive(false);
        textMesh1.gameObject.SetActive(false);
        textMesh2.gameObject.SetActive(false);
        for (int i = 0; i < shapes.Length; i++)
        {
            shapes[i].SetActive(false);
        }
    }

    /// <summary>
    /// Hides the avatar; EndOfShape then restores its cached look through FullReset.
    /// </summary>
    private void End()
    {
        image.gameObject.SetActive(false);
        EndOfShape();
    }

    private bool wasFirstDigit;

    private void EndOfShape()
    {
        // Clears the two-digit state, undoes the number offset and asks the scene's logic object
        // for the next item.
        wasFirstDigit = false;
        Debug.Log("End");
        image.FullReset();
        LetterNumberUtils.UpdateOffset(letter, -offsetNumber);
        if (SceneManager.GetActiveScene().name == "ABCTrace" || SceneManager.GetActiveScene().name == "ABCTrace-old")
            ABCTraceLogic.instance.NextShape();
        else if (SceneManager.GetActiveScene().name == "123Trace")
            NumberTraceLogic.instance.NextShape();
        else ShapeTraceLogic.instance.NextShape();
    }
}
