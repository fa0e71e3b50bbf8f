/*
 * Builds an NGUI panel's clip texture by slicing maskTexture with the four insets to the panel's
 * size, scaled by pixelSize. The first mask built is cached in the static mainMask and reused by
 * every other instance unless immediatly is true. Start waits 0.2 seconds before preparing the
 * mask.
 */
using UnityEngine;
using System.Collections;

public class SlicedMask : MonoBehaviour {

    public static Texture2D mainMask;
    public bool IsEnabled;
    public bool IsNeedUpdate;
    public UIPanel panel;
    public Texture2D maskTexture;
    public int left;
    public int right;
    public int bottom;
    public int top;
    private int _width;
    private int _height;
    public float pixelSize = 1;
    /// <summary>
    /// Added to the width only. Example: a 300x200 panel with pixelSize 1 gets a 302x200 mask.
    /// </summary>
    private int border = 2;

	IEnumerator Start ()
	{
        yield return new WaitForSeconds(0.2f);
        PrepareMask(false);
	}

    public void PrepareMask(bool immediatly = false)
    {
        if (!IsEnabled)
            return;

        // mainMask is shared across all instances, so without immediatly every panel gets the
        // first mask's size.
        if (mainMask == null || immediatly)
        {
            _width = (int)(panel.width) + border;
            _height = (int)(panel.height);

            Texture2D mask = Slicer.Slice(maskTexture, left, right, top, bottom, (int)(_width * pixelSize), (int)(_height * pixelSize));

            panel.clipTexture = mask;

            mainMask = mask;
        }
        else
        {
            panel.clipTexture = mainMask;
        }
    }
}
