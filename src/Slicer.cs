/*
 * Stretches victim to width by height, like a nine-slice. It keeps the four corners, repeats
 * single edge columns and rows across the new size, and fills the middle with one colour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Slicer
{
    public static Texture2D Slice(Texture2D victim, int left, int right, int top, int bottom, int width, int height)
    {
        Texture2D texture2D = new Texture2D(width, height, victim.format, false);
        // The middle goes to FloodFillArea, starting from the centre, with the colour of victim
        // pixel (left + 1, bottom + 1), which lies just inside the bottom-left corner.
        TextureExtension.FloodFillArea(texture2D, width/2, height/2, victim.GetPixel(left + 1, bottom + 1));
        Color[] pixels = victim.GetPixels(0, 0, left, bottom);
        texture2D.SetPixels(0, 0, left, bottom, pixels);
        pixels = victim.GetPixels(victim.width - right, 0, right, bottom);
        texture2D.SetPixels(width - right, 0, right, bottom, pixels);
        pixels = victim.GetPixels(0, victim.height - top, left, top);
        texture2D.SetPixels(0, height - top, left, top, pixels);
        pixels = victim.GetPixels(victim.width - right, victim.height - top, right, top);
        texture2D.SetPixels(width - right, height - top, right, top, pixels);
        // Edges stretch by repeating one strip: the bottom and top bands copy victim column x =
        // left, and the side bands copy row y = bottom. For example, a 10x10 victim with all
        // borders 3 and width 20 gives bottom-band columns 3 to 16, all copied from column 3.
        pixels = victim.GetPixels(left, 0, 1, bottom);
        for (int i = left; i < width - right; i++)
        {
            texture2D.SetPixels(i, 0, 1, bottom, pixels);
        }
        pixels = victim.GetPixels(left, victim.height - top, 1, top);
        for (int j = left; j < width - right; j++)
        {
            texture2D.SetPixels(j, height - top, 1, top, pixels);
        }
        pixels = victim.GetPixels(0, bottom, left, 1);
        for (int k = bottom; k < height - top; k++)
        {
            texture2D.SetPixels(0, k, left, 1, pixels);
        }
        pixels = victim.GetPixels(victim.width - right, bottom, right, 1);
        for (int l = bottom; l < height - top; l++)
        {
            texture2D.SetPixels(width - right, l, right, 1, pixels);
        }
        texture2D.Apply();
        return texture2D;
    }
}
