/*
 * Bezier curves of any degree.
 */
using UnityEngine;

public static class Bezier
{
    /// <summary>
    /// The point at t (0..1) of the curve with all the given control points, by de Casteljau's
    /// construction: t 0 gives the first point and t 1 the last.
    /// </summary>
    public static Vector2 xCurve(float t, Vector2[] points)
    {
        Vector2[] work = (Vector2[])points.Clone();
        for (int n = work.Length - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                work[i] = work[i] * (1 - t) + work[i + 1] * t;
            }
        }
        return work[0];
    }
}
