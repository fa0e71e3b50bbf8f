/*
 * Tells whether the layout needs the sizes for a tablet-shaped screen: one whose width is less
 * than one and a half times its height, such as 4:3.
 */
using UnityEngine;

public static class ScreenSizeHelper
{
    public static bool NeedChangeScreenSize()
    {
        return Screen.width < 1.5f * Screen.height;
    }
}
