using UnityEngine;

public static class EmptySprite
{
    private static Sprite instance = null;

    // This method loads and caches the default sprite from Resources.
    public static Sprite Get()
    {
        if (instance == null)
        {
            instance = Resources.Load<Sprite>("procedural_ui_image_default_sprite");
        }

        return instance;
    }

    // Quick method to check if a sprite is the empty sprite.
    public static bool IsEmptySprite(Sprite s)
    {
        if (Get() == s)
            return true;
        else
            return false;
    }
}
