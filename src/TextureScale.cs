/*
 * Resamples a Texture2D in place to a new size.
 */
using UnityEngine;

public static class TextureScale
{
    /// <summary>
    /// Each new pixel blends the four source pixels around its centre, weighted by distance.
    /// </summary>
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
    {
        int w = texture.width;
        int h = texture.height;
        // The pixels are read before Resize, which leaves the texture's contents undefined, and
        // they are written back after it.
        Color[] source = texture.GetPixels();
        Color[] scaled = new Color[newWidth * newHeight];

        for (int y = 0; y < newHeight; y++)
        {
            // The centre of the new row is mapped back into source rows. With h 4 and newHeight 2,
            // row 0 gives 0.5, which blends source rows 0 and 1 equally. When upscaling, the first
            // rows come out negative, and the clamp pins them to row 0.
            float sy = Mathf.Clamp((y + 0.5f) * h / newHeight - 0.5f, 0, h - 1);
            int y0 = (int)sy;
            int y1 = Mathf.Min(y0 + 1, h - 1);
            float fy = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Mathf.Clamp((x + 0.5f) * w / newWidth - 0.5f, 0, w - 1);
                int x0 = (int)sx;
                int x1 = Mathf.Min(x0 + 1, w - 1);
                float fx = sx - x0;
                Color bottom = Color.Lerp(source[y0 * w + x0], source[y0 * w + x1], fx);
                Color top = Color.Lerp(source[y1 * w + x0], source[y1 * w + x1], fx);
                scaled[y * newWidth + x] = Color.Lerp(bottom, top, fy);
            }
        }

        texture.Resize(newWidth, newHeight);
        texture.SetPixels(scaled);
        texture.Apply();
    }
}
