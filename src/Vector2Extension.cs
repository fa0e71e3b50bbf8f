/*
 * Rotates a Vector2 about the origin.
 */
using UnityEngine;

public static class Vector2Extension
{
    /// <summary>
    /// Counterclockwise for positive degrees. Example: (1, 0) rotated by -90 gives (0, -1).
    /// </summary>
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        float radians = degrees * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);
        return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
    }
}
