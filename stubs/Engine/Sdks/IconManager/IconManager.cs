// Stand-in for the editor gizmo-icon helper IconManager: every call is a no-op, since there is no editor.
using UnityEngine;

public static class IconManager
{
    public enum LabelIcon
    {
        None = -1,
        Gray,
        Blue,
        Teal,
        Green,
        Yellow,
        Orange,
        Red,
        Purple
    }

    public enum Icon
    {
        None = -1,
        CircleGray,
        CircleBlue,
        CircleTeal,
        CircleGreen,
        CircleYellow,
        CircleOrange,
        CircleRed,
        CirclePurple,
        DiamondGray,
        DiamondBlue,
        DiamondTeal,
        DiamondGreen,
        DiamondYellow,
        DiamondOrange,
        DiamondRed,
        DiamondPurple
    }

    public static void SetIcon(GameObject gObj, LabelIcon icon)
    {
    }

    public static void SetIcon(GameObject gObj, Icon icon)
    {
    }

    public static void SetIcon(GameObject gObj, Texture2D texture)
    {
    }

    public static void RemoveIcon(GameObject gObj)
    {
    }
}
