/*
 * Cuts a picture into puzzle pieces by drawing transparent curved seams into a pixel buffer, with
 * the work spread over many calls. LoadTexture crops and rescales the source picture.
 * StartTexturePreparation then seeds the random generator, builds the mapping helper, resets the
 * cut cursor and remaps the picture into _pixels. IncrementalPreparation is called repeatedly,
 * each call handling one border of one grid cell, until it finalizes by filling mappedTexture from
 * the buffer. All state is static and shared, so only one preparation can run at a time.
 */
using UnityEngine;
using System;

public static class TextureWizard
{
    /// <summary>
    /// Starts at 1x1 and is resized to the helper's width and height in FinalizePreparation before
    /// it is filled.
    /// </summary>
    public static Texture2D mappedTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
    public const float opacityTreshold = .5f;
    public static Texture2D originalTexture;
    private static Texture2D _blankTexture;
    private static TextureMappingHelper helper;

    /// <summary>
    /// Both start at 1, so PreparationProgress reads 1 before any preparation; Reset makes it 0 and
    /// StartTexturePreparation sets the real total.
    /// </summary>
    private static int stepsDone = 1;
    private static int stepsTotal = 1;
    private static bool finished = false;

    public const float wooWidth = 1f;
    public static int curveSegments;
    static int _xPieces, _yPieces, _seed;
    static string _path;
    static Color32[] _pixels;
    /// <summary>
    /// x, y and border form the cut cursor: border runs 0..1 inside a cell, then y advances, then
    /// x; shift is the offset of the second seam copy.
    /// </summary>
    static int shift, x, y, border, _w, _h;

    /// <summary>
    /// Example: a 3x3 grid has 18 steps, so after 9 IncrementalCut calls this returns 0.5.
    /// </summary>
    public static float PreparationProgress { get { return stepsDone / (float)stepsTotal; } }

    public static void DestroyTextures()
    {
    }

    public static void Reset()
    {
        finished = false;
        stepsDone = 0;
        stepsTotal = 1;
    }

    /// <summary>
    /// True only when grid size, seed and path all match the values stored by the last LoadTexture
    /// and StartTexturePreparation; overlap is not compared.
    /// </summary>
    public static bool IsPrepared(float overlap, int seed, string victimTexturePath)
    {
        return _xPieces == PuzzleGrid.X && _yPieces == PuzzleGrid.Y && _seed == seed && _path == victimTexturePath;
    }

    public static void LoadTexture(Texture2D victimTexture, string victimTexturePath)
    {
        _path = victimTexturePath;
        // LoadTexture must run before StartTexturePreparation, because that method remaps
        // originalTexture into _pixels.
        originalTexture = victimTexture.Crop(PuzzleGrid.X, PuzzleGrid.Y);
        TextureScale.Bilinear(originalTexture, PuzzleGrid.getGridPixelWidth(), PuzzleGrid.getGridPixelHeight());
        
    } // LoadTexture

    public static void StartTexturePreparation(float overlap, int seed)
    {

        // Seeding makes the same seed give the same tab shapes, since GenerateBezierParams draws
        // from Random.value; _seed is kept for IsPrepared.
        UnityEngine.Random.seed = _seed = seed;
        helper = new TextureMappingHelper(PuzzleGrid.X, PuzzleGrid.Y, overlap);

        // Example: pieceSize 90 gives 60 segments, so 61 points per curve.
        curveSegments = (int)(helper.pieceSize / 1.5f);

        _xPieces = PuzzleGrid.X;
        _yPieces = PuzzleGrid.Y;

        // Example: extra size 10 gives shift 19; the second curve of each seam is moved by this
        // amount across the seam.
        shift = helper.getExtraSize() * 2 - 1;
        x = 0;
        y = 0;
        // Starts at -1 so the first IncrementalPreparation increment lands on border 0 of cell
        // (0,0).
        border = -1;
        _w = helper.width;
        _h = helper.height;

        stepsDone = 0;
        // Two steps per cell, one per border, counted even when the helper says a border isn't
        // needed.
        stepsTotal = PuzzleGrid.X * PuzzleGrid.Y * 2;

        _pixels = helper.RemapTexture(originalTexture);
    }

    public static void FinalizePreparation()
    {
        finished = true;
        // The fill starts at the corner of piece (1,1), pulled back by the extra margin on both
        // axes.
        Vector2 pos = helper.getPieceStart(1, 1) - new Vector2(helper.getExtraSize(), helper.getExtraSize());
        mappedTexture.Resize(_w, _h);
        mappedTexture.PuzzleFloodFill(_pixels, helper.width, helper.height, (int)pos.x, (int)pos.y, opacityTreshold);
        // The buffer is dropped; later IncrementalPreparation calls do nothing because finished is
        // set.
        _pixels = null;
        mappedTexture.Apply();
    }


    /// <summary>
    /// Returns true once, on the call that finalizes. Example: on a 2x2 grid, calls 1 to 8 cut
    /// (0,0,b0), (0,0,b1), (0,1,b0) and so on, and call 9 pushes x to 2, which finalizes.
    /// </summary>
    public static bool IncrementalPreparation()
    {
        if (!finished)
        {
            border++;
            if (border >= 2)
            {
                border = 0;
                y++;
            }
            if (y >= _yPieces)
            {
                y = 0;
                x++;
            }
            if (x >= _xPieces)
            {
                FinalizePreparation();
                return true;
            }
            IncrementalCut();
        }
        return false;
    } // IncrementalPreparation
    private static void IncrementalCut()
    {

        if (helper.doNeedBorder(x, y, border))
        {
            Vector2 start = helper.getBorderStart(x, y, border);

            // The seam is pieceSize+1 long and extraSize high, rotated by the border index and
            // placed at the border start. Random.seed acts as flip, so when it is 2 or 3 mod 4 the
            // curve is mirrored across its baseline.
            Vector2[] _params = GenerateBezierParams(helper.pieceSize + 1, helper.getExtraSize(), (int)start.x, (int)start.y, border, UnityEngine.Random.seed, x + y + border);
            // MoveParams returns a new array, so _params stays untouched for the first curve.
            // Border 0 shifts in y and border 1 shifts in x, which is across each seam.
            Vector2[] params2 = MoveParams(_params, border == 0 ? 0 : shift, border == 1 ? 0 : shift);

            Vector2[] path = new Vector2[curveSegments + 1];
            Vector2[] path2 = new Vector2[curveSegments + 1];

            for (int i = 0; i <= curveSegments; i++)
            {
                // t runs from 0 to 1 inclusive, so each curve ends exactly at its last control
                // point.
                float t = (float)i / curveSegments;
                path[i] = Bezier.xCurve(t, _params);
                path2[i] = Bezier.xCurve(t, params2);
            }

            WuPath(path, Color.clear);
            // ltr false makes the second curve's coverage spill to the opposite side of its line.
            WuPath(path2, Color.clear, false);
        }
        stepsDone++;
    } // IncrementalCut

    #region Wu's Antialising line-drawing algorithm - https://en.wikipedia.org/wiki/Xiaolin_Wu's_line_algorithm

    public static void WuPath(Vector2[] path, Color color, bool ltr = true)
    {

        for (int i = 0; i < path.Length - 1; i++)
        {
            // Consecutive points are drawn as separate segments, so a curve of n points makes n-1
            // lines.
            WuLine(path[i], path[i + 1], color, i == 0 ? 0 : 1, ltr);
        }
    } // WuPath

    public static void WuLine(Vector2 start, Vector2 end, Color color, int skip, bool ltr)
    { // ltr: looking from start to end (true - left, false - right)
        // The axis with the larger extent becomes the main axis, so the loop steps one pixel per
        // main unit and the gradient stays within ±1.
        if (Mathf.Abs(start.x - end.x) >= Mathf.Abs(start.y - end.y))
        {
            WuLine(start, end, color, 0, 1, 0, ltr);
        }
        else
        {
            WuLine(start, end, color, 1, 0, 0, ltr);
        }
    } // WuLine(start,end)

    public static void WuLine(Vector2 start, Vector2 end, Color color, int main, int sec, int skip, bool outerLeft)
    {
        // The line is sec = cut + gradient * main in pixel space.
        float gradient = (end[sec] - start[sec]) / (end[main] - start[main]);
        float cut = start[sec] - gradient * start[main];
        int dis;
        int iterStart, iterEnd;

        // The loop always runs from the lower main coordinate to the higher one; dis is the
        // direction in which coverage stacks, and it flips with travel direction and axis order so
        // the outer side follows outerLeft.
        if (start[main] <= end[main])
        {
            dis = outerLeft ? 1 : -1;
            iterStart = Mathf.FloorToInt(start[main]) + skip;
            iterEnd = Mathf.CeilToInt(end[main]);
            dis = main < sec ? dis : -dis;
        }
        else
        {
            dis = outerLeft ? 1 : -1;
            iterStart = Mathf.FloorToInt(end[main]) + skip;
            iterEnd = Mathf.CeilToInt(start[main]);
            dis = main < sec ? -dis : dis;
        }

        for (int idx = iterStart; idx <= iterEnd; idx++)
        {
            float colorLeft = 1;
            float currPos = cut + idx * gradient;
            // Rounding toward dis puts the first pixel on the line's own row, and the rest stack
            // in the dis direction.
            int currSecVal = dis > 0 ? Mathf.FloorToInt(currPos) : Mathf.CeilToInt(currPos);
            float error = Mathf.Abs(currPos - currSecVal);
            bool isFirst = true;

            // The first pixel gets 1-error and further pixels get full weight until a total of 1
            // is reached. Example: currPos 4.3 and dis 1 give pixel 4 at 0.7 and pixel 5 at 1.0,
            // then the loop stops.
            while (colorLeft > 0)
            {
                float colorAmount = isFirst ? 1 - error : 1;
                // sec > main means main is x, so idx is the column.
                Vector2 pos = sec > main ? new Vector2(idx, currSecVal) : new Vector2(currSecVal, idx);
                Point(pos, color, colorAmount);
                colorLeft -= colorAmount;
                currSecVal += dis;
                isFirst = false;
            }

        }

    } // WuLine(main,sec)

    public static void Point(Vector2 position, Color color, float alpha)
    { // use when we had no access to _pixels
        // Points outside the buffer are dropped without drawing.
        if (position.x < 0 || position.x >= _w || position.y < 0 || position.y >= _h)
        {
            return;
        }
        Point(_position(position), color, alpha);
    } // Point raw

    public static void Point(int position, Color color, float alpha)
    { // use when we have access to _pixels - works faster

        // Alpha 1 replaces the pixel; with Color.clear that makes it fully transparent.
        _pixels[position] = Color32.Lerp(_pixels[position], color, alpha);

    } // Point raw

    private static int _position(Vector2 position)
    { // returns position on _pixels
        // Row-major index with y rounded up and x truncated. Example: _w 100 and (3, 2.4) give
        // 3*100+3 = 303; clamping keeps the index inside the buffer.
        return (int)Mathf.Clamp(Mathf.CeilToInt(position.y) * _w + position.x, 0, _w * _h - 1);
    } // _position

    #endregion


    #region Bezier

    private static Vector2[] GenerateBezierParams(int _w, int _h, int _x, int _y, int rotation, int flip, int seed)
    {

        // width1 is in [-0.1, 0.1] and slides the tab along the seam; width2 is in [-0.4, -0.2]
        // and offsets the tab's control points from the baseline.
        float width1 = (UnityEngine.Random.value - 0.5f) * 0.2f;
        float width2 = -0.2f - UnityEngine.Random.value * 0.2f;
        // Thirteen control points in unit space, starting at (0,0) and ending at (1,0), with the
        // tab shape between them.
        Vector2[] _params = {

				new Vector2(0		,0),
				new Vector2(0.25f + width1	,width2),
				new Vector2(1.00f + width1	,width2),
				new Vector2(0 + width1	,width2),

				new Vector2(0.20f + width1	,0.7f + width2),
				new Vector2(0.20f + width1	,0.7f + width2),
				new Vector2(0.50f + width1	,0.7f + width2),
				new Vector2(0.80f + width1	,0.7f + width2),

				new Vector2(0.80f + width1	,0.7f + width2),
				new Vector2(1f + width1, width2),
				new Vector2(0 + width1, width2),
				new Vector2(0.75f + width1	,width2),
				new Vector2( 1		,0)
			};


        if (flip % 4 >= 2)
        {
            _params = FlipParamsY(_params);
        }

        // Scaling comes before rotating so that x stretches along the seam whatever the border;
        // moving to the start point comes last.
        _params = ScaleParams(_params, _w, _h);

        _params = RotateParams(_params, -90 * rotation);

        _params = MoveParams(_params, _x, _y);

        return _params;


    } // getBezierParams

    /// <summary>
    /// Returns a new array; Rotate and Scale below modify their input in place, which is fine only
    /// because they receive an array built within this call.
    /// </summary>
    private static Vector2[] FlipParamsY(Vector2[] arrayParams)
    {
        Vector2[] newArray = new Vector2[arrayParams.Length];

        for (int i = 0; i < arrayParams.Length; i++)
        {
            newArray[i] = new Vector2(arrayParams[i].x, -arrayParams[i].y);
        }

        return newArray;
    } // FlipParamsY
    private static Vector2[] MoveParams(Vector2[] arrayParams, int _x, int _y)
    {
        Vector2[] newArray = new Vector2[arrayParams.Length];
        for (int i = 0; i < arrayParams.Length; i++)
        {
            newArray[i] = new Vector2(arrayParams[i].x + _x, arrayParams[i].y + _y);
        }
        return newArray;
    } // MoveParams
    private static Vector2[] RotateParams(Vector2[] arrayParams, float degree)
    {
        for (int i = 0; i < arrayParams.Length; i++)
        {
            arrayParams[i] = arrayParams[i].Rotate(degree);
        }
        return arrayParams;
    } // RotateParams
    private static Vector2[] ScaleParams(Vector2[] arrayParams, int _w, int _h)
    {
        for (int i = 0; i < arrayParams.Length; i++)
        {
            arrayParams[i].x *= _w;
            arrayParams[i].y *= _h;
        }
        return arrayParams;
    } // ScaleParams
    #endregion

    /// <summary>
    /// Creates one 0x0 texture on first call and returns that same instance afterwards.
    /// </summary>
    public static Texture2D GetBlankTexture()
    {
        if (_blankTexture == null)
        {
            _blankTexture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
        }
        return _blankTexture;
    } // GetBlankTexture
}
