using UnityEngine;

// Scale from dp to pixels: the screen's dpi over 160 on Android, 1 elsewhere.
public static class AndroidScreenInfo
{
    public static float Density
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android && Screen.dpi > 0)
                return Screen.dpi / 160f;
            return 1f;
        }
    }
}
