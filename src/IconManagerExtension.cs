/*
 * Extension methods that let a GameObject set or clear its own icon through IconManager. Passing
 * None from either icon enum removes the icon rather than setting it, while the texture and remove
 * overloads pass straight through.
 */
using UnityEngine;

public static class IconManagerExtension
{
    public static void SetIcon(this GameObject gObj, IconManager.LabelIcon icon)
    {
        if (icon == IconManager.LabelIcon.None)
        {
            IconManager.RemoveIcon(gObj);
            return;
        }

        IconManager.SetIcon(gObj, icon);
    }

    public static void SetIcon(this GameObject gObj, IconManager.Icon icon)
    {
        if (icon == IconManager.Icon.None)
        {
            IconManager.RemoveIcon(gObj);
            return;
        }

        IconManager.SetIcon(gObj, icon);
    }

    public static void SetIcon(this GameObject gObj, Texture2D texture)
    {
        IconManager.SetIcon(gObj, texture);
    }

    public static void RemoveIcon(this GameObject gObj)
    {
        IconManager.RemoveIcon(gObj);
    }
}
