/*
 * Keeps static grid geometry for one puzzle: init takes field corners and column and row counts,
 * fits square cells, centres the grid in the field and precomputes every cell position. Cells are
 * numbered row by row as x + y * X, with row 0 at minY, and the converters map between index, grid
 * coordinates and world positions. closestPointIndex snaps a world position to the nearest cell.
 * All state is static and overwritten by each init call, so every other member depends on init
 * having run first.
 */
using UnityEngine;

public static class PuzzleGrid
{
    private static int _xCount = 0;
    private static int _yCount = 0;

    private static int minPixelsX;
    
    private static int maxPixelsX;
    
    private static int minPixelsY;
    
    private static int maxPixelsY;

    private static float minX;
    
    private static float maxX;
    
    private static float minY;
    
    private static float maxY;

    private static float pieceWidth;
    
    private static float pieceHeight;

    private static Vector2[] points;

    private static bool _center;

    public static int X
    {
        get { return _xCount; }
    }

    public static int Y
    {
        get { return _yCount; }
    }

    /// <summary>
    /// Corners are stored before calculatePieceSize reads them; unit bounds are derived from the
    /// pixel bounds, and cell points come last.
    /// </summary>
    public static void init(Vector3[] corners, int x, int y, bool center)
    {
        _xCount = x;
        _yCount = y;
        _center = center;
        _corners = corners;

        calculatePieceSize();

        minX = CameraHelper.pixelsToUnits(minPixelsX);
        maxX = CameraHelper.pixelsToUnits(maxPixelsX);
        minY = CameraHelper.pixelsToUnits(minPixelsY);
        maxY = CameraHelper.pixelsToUnits(maxPixelsY);
        setPoints();
    }

    /// <summary>
    /// The cell size is the smaller of width/X and height/Y in whole pixels, so cells are square,
    /// and the leftover space is split to centre the grid. For an 800×600 field with an 8×4 grid:
    /// 100 px cells, an 800×400 grid, and 100 px spare above and below.
    /// </summary>
    private static void calculatePieceSize()
    {
        int piecePixelSize = 0;
        int fieldPixelWidth = CameraHelper.unitsToPixels(_corners[2].x - _corners[0].x);
        int fieldPixelHeight = CameraHelper.unitsToPixels(_corners[2].y - _corners[0].y);
        piecePixelSize = Mathf.Min(fieldPixelWidth / _xCount, fieldPixelHeight / _yCount);
        pieceWidth = CameraHelper.pixelsToUnits(piecePixelSize);
        pieceHeight = CameraHelper.pixelsToUnits(piecePixelSize);

        int gridWidth = _xCount * piecePixelSize;
        minPixelsX = CameraHelper.unitsToPixels(_corners[0].x) + (fieldPixelWidth - gridWidth) / 2;
        maxPixelsX = minPixelsX + gridWidth;

        int gridHeight = _yCount * piecePixelSize;
        maxPixelsY = CameraHelper.unitsToPixels(_corners[2].y) - (fieldPixelHeight - gridHeight) / 2;
        minPixelsY = maxPixelsY - gridHeight;
    }

    #region Getters

    public static float getGridWidth()
    {
        return maxX - minX;
    }

    public static int getGridPixelWidth()
    {
        return getPiecePixelSize() * _xCount;
    }

    public static float getGridHeight()
    {
        return maxY - minY;
    }

    public static int getGridPixelHeight()
    {
        return getPiecePixelSize() * _yCount;
    }

    public static float getPieceSize()
    {
        return pieceWidth;
    }

    public static int getPiecePixelSize()
    {
        return CameraHelper.unitsToPixels(pieceWidth);
    }

    #endregion

    /// <summary>
    /// Linear scan over all cell points; ties keep the lower index.
    /// </summary>
    public static int closestPointIndex(Vector3 victim)
    {
        int idMin = 0;
        float dist = distance(victim, points[idMin]);
        float min = dist;
        for (int i = 1; i < points.Length; i++)
        {
            dist = distance(victim, points[i]);
            if (dist < min)
            {
                idMin = i;
                min = dist;
            }
        }
        return idMin;
    }

    /// <summary>
    /// With _center, positions are cell centres; otherwise they are the cells' lower-left corners.
    /// </summary>
    private static float _getXbyX(int x)
    {
        return minX + pieceWidth * x + (_center ? pieceWidth / 2 : 0);
    }

    private static float _getYbyY(int y)
    {
        return minY + pieceHeight * y + (_center ? pieceHeight / 2 : 0);
    }

    public static int indexToX(int index)
    {
        return index % _xCount;
    }

    public static int indexToY(int index)
    {
        return index / _xCount;
    }

    /// <summary>
    /// Returns -1 for coordinates outside the grid.
    /// </summary>
    public static int toIndex(int x, int y)
    {
        if (x < 0 || x >= _xCount || y < 0 || y >= _yCount)
            return -1;
        return x + y * _xCount;
    }
    
    /// <summary>
    /// Index offsets of existing neighbours. With X=4 and Y=3, id 0 gives [1,4] and id 5 gives
    /// [-1,1,-4,4].
    /// </summary>
    public static int[] getNeighborsMap(int id)
    {
        int[] neighbors = new int[0];

        //do not take left neighbor if is left border
        if (id % _xCount != 0)
            neighbors = ArrayWizard.Add(neighbors, -1);

        //do not take right neighbor if is right border
        if ((id + 1) % _xCount != 0)
            neighbors = ArrayWizard.Add(neighbors, 1);

        //do not take upp neighbor if is up border
        if (id >= _xCount)
            neighbors = ArrayWizard.Add(neighbors, -_xCount);

        //do not take down neighbor if is down border
        if (id < _xCount * _yCount - _xCount)
            neighbors = ArrayWizard.Add(neighbors, _xCount);

        return neighbors;
    }

    /// <summary>
    /// Does no range check; the sum is truncated toward zero by the cast.
    /// </summary>
    public static int coordinatesToIndex(Vector2 coordinates)
    {
        return (int)(coordinates.x + coordinates.y * _xCount);
    }

    public static Vector2 indexToCoordinates(int id)
    {
        return new Vector2(indexToX(id), indexToY(id));
    }

    /// <summary>
    /// Coordinates are rounded to the nearest whole cell.
    /// </summary>
    public static Vector2 coordinatesToPosition(Vector2 v)
    {
        return new Vector2(_getXbyX(Mathf.RoundToInt(v.x)), _getYbyY(Mathf.RoundToInt(v.y)));
    }

    /// <summary>
    /// Gives the same result as the one-argument form; id, offset and parent are not read.
    /// </summary>
    public static Vector2 coordinatesToPosition(Vector2 v, int id, int offset, int parent)
    {
        return new Vector2(_getXbyX(Mathf.RoundToInt(v.x)), _getYbyY(Mathf.RoundToInt(v.y)));
    }

    private static void setPoints()
    {
        int len = _xCount * _yCount;
        points = new Vector2[len];
        for (int i = 0; i < len; i++)
            points[i] = new Vector2(_getXbyX(indexToX(i)), _getYbyY(indexToY(i)));
    }

    /// <summary>
    /// Rotates the piece coordinates by the given angle.
    /// </summary>
    public static Vector2 RotateCoordinates(int angle, Vector2 vector)
    {
        // The angle is in degrees about z and the result is in floats, e.g. 90 turns (1,0) into
        // about (0,1).
        if (angle == 0)
            return vector;

        return Quaternion.Euler(0, 0, angle) * vector;
    }

    #region Extentions

    private static float distance(Vector2 victim, Vector2 target)
    {
        return (victim - target).magnitude;
    }

    #endregion

    public static Vector2[] getMinMaxRect()
    {
        Vector2[] rect = new Vector2[2];
        rect[0] = new Vector2(minX, minY);
        rect[1] = new Vector2(maxX, maxY);
        return rect;
    }

    /// <summary>
    /// Replaced by init and read by calculatePieceSize.
    /// </summary>
    static Vector3[] _corners = new Vector3[4];
}
