/*
 * Moves a letter in place by one offset: its text position and every control point of every
 * segment shift by the same vector, e.g. an offset of (1, 0, 0) takes (2, 3, 0) to (3, 3, 0).
 */
using UnityEngine;

public static class LetterNumberUtils
{
    public static void UpdateOffset(Letter letter, Vector3 offset)
    {
        letter.textPosition += offset;
        for (int i = 0; i < letter.segments.Count; i++)
        {
            for (int j = 0; j < letter.segments[i].controls.Length; j++)
            {
                letter.segments[i].controls[j].x += offset.x;
                letter.segments[i].controls[j].y += offset.y;
                letter.segments[i].controls[j].z += offset.z;
            }
        }
    }
}
