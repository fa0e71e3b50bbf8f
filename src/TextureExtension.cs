/*
 * Texture2D helpers for cutting a picture: a centred crop to the grid's proportions and two flood
 * fills.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TextureExtension
{
    /// <summary>
    /// A new texture with the largest centred part of the picture whose sides stand as xPieces to
    /// yPieces. Example: 1000x500 cut for a 4x3 grid keeps the middle 666x500.
    /// </summary>
    public static Texture2D Crop(this Texture2D texture, int xPieces, int yPieces)
    {
        int w = texture.width;
        int h = texture.height;
        if ((long)w * yPieces > (long)h * xPieces)
        {
            w = (int)((long)h * xPieces / yPieces);
        }
        else
        {
            h = (int)((long)w * yPieces / xPieces);
        }

        Texture2D cropped = new Texture2D(w, h, texture.format, false);
        cropped.SetPixels(0, 0, w, h, texture.GetPixels((texture.width - w) / 2, (texture.height - h) / 2, w, h));
        cropped.Apply();
        return cropped;
    }

    /// <summary>
    /// Clears the pixels of the buffer that are at least threshold opaque and joined to (x, y)
    /// through such pixels side by side, so the cut seams fence off the pieces from the waste
    /// between them; then the buffer becomes the texture's pixels.
    /// </summary>
    public static void PuzzleFloodFill(this Texture2D texture, Color32[] pixels, int width, int height, int x, int y, float threshold)
    {
        byte minAlpha = (byte)Mathf.CeilToInt(threshold * 255);
        Fill(pixels, width, height, x, y, pixel => pixel.a >= minAlpha, new Color32(0, 0, 0, 0));
        texture.SetPixels32(pixels);
    }

    /// <summary>
    /// Paints with color the area of the start pixel's color that is joined to it side by side.
    /// </summary>
    public static void FloodFillArea(this Texture2D texture, int x, int y, Color color)
    {
        if (x < 0 || x >= texture.width || y < 0 || y >= texture.height)
        {
            return;
        }
        Color32[] pixels = texture.GetPixels32();
        Color32 area = pixels[y * texture.width + x];
        Fill(pixels, texture.width, texture.height, x, y,
            pixel => pixel.r == area.r && pixel.g == area.g && pixel.b == area.b && pixel.a == area.a, color);
        texture.SetPixels32(pixels);
    }

    private static void Fill(Color32[] pixels, int width, int height, int x, int y, System.Func<Color32, bool> inside, Color32 color)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
        {
            return;
        }
        bool[] done = new bool[width * height];
        Stack<int> open = new Stack<int>();
        open.Push(y * width + x);
        done[y * width + x] = true;

        while (open.Count > 0)
        {
            int index = open.Pop();
            if (!inside(pixels[index]))
            {
                continue;
            }
            pixels[index] = color;

            int px = index % width;
            int py = index / width;
            Visit(open, done, px > 0, index - 1);
            Visit(open, done, px < width - 1, index + 1);
            Visit(open, done, py > 0, index - width);
            Visit(open, done, py < height - 1, index + width);
        }
    }

    private static void Visit(Stack<int> open, bool[] done, bool exists, int index)
    {
        if (exists && !done[index])
        {
            done[index] = true;
            open.Push(index);
        }
    }
}
