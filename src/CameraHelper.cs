/*
 * Converts between world units and screen pixels through the main camera, which is orthographic.
 */
using UnityEngine;

public static class CameraHelper
{
    /// <summary>
    /// Screen pixels per world unit.
    /// </summary>
    public static float getScaling()
    {
        Camera camera = ServiceLocator.sharedInstance.MainCamera;
        return camera.pixelHeight / (2f * camera.orthographicSize);
    }

    public static int unitsToPixels(float units)
    {
        return Mathf.RoundToInt(units * getScaling());
    }

    public static float pixelsToUnits(int pixels)
    {
        return pixels / getScaling();
    }
}
