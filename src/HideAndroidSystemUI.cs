/*
 * Puts the Android activity in sticky immersive mode, which hides the navigation and status bars
 * until the user swipes from an edge. Android changes a view only on its UI thread.
 */
using UnityEngine;

namespace Assets.Scripts.Shared
{
    public static class HideAndroidSystemUI
    {
        // View.SYSTEM_UI_FLAG_LAYOUT_STABLE | LAYOUT_HIDE_NAVIGATION | LAYOUT_FULLSCREEN
        // | HIDE_NAVIGATION | FULLSCREEN | IMMERSIVE_STICKY
        private const int ImmersiveStickyFlags = 0x100 | 0x200 | 0x400 | 0x2 | 0x4 | 0x1000;

        public static void DisableNavUI()
        {
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                activity.Call<AndroidJavaObject>("getWindow")
                    .Call<AndroidJavaObject>("getDecorView")
                    .Call("setSystemUiVisibility", ImmersiveStickyFlags);
            }));
        }
    }
}
