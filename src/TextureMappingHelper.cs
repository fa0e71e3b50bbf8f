/*
 * Lays out the cut picture: every piece gets its own copy of its square of the picture with an
 * extra margin on each inner side, so the tabs of a seam can be cut out of both neighbours. In the
 * mapped texture the pieces stand pieceSize + 2 * extraSize apart, counted from the bottom left,
 * and the outer sides of the picture have no margin.
 */
using UnityEngine;

public class TextureMappingHelper
{
    public int pieceSize;
    public int width;
    public int height;
    private int _xPieces, _yPieces, _extraSize;

    public TextureMappingHelper(int xPieces, int yPieces, float overlap)
    {
        _xPieces = xPieces;
        _yPieces = yPieces;
        pieceSize = PuzzleGrid.getPiecePixelSize();
        _extraSize = (int)(pieceSize * overlap);
        width = xPieces * pieceSize + (xPieces - 1) * 2 * _extraSize;
        height = yPieces * pieceSize + (yPieces - 1) * 2 * _extraSize;
    }

    public int getExtraSize()
    {
        return _extraSize;
    }

    /// <summary>
    /// The bottom left pixel of the piece's own square in the mapped texture.
    /// </summary>
    public Vector2 getPieceStart(int x, int y)
    {
        return new Vector2(x * (pieceSize + 2 * _extraSize), y * (pieceSize + 2 * _extraSize));
    }

    /// <summary>
    /// Border 0 is the seam with the piece above, border 1 the seam with the piece on the right;
    /// the top row and the right column have none.
    /// </summary>
    public bool doNeedBorder(int x, int y, int border)
    {
        return border == 0 ? y < _yPieces - 1 : x < _xPieces - 1;
    }

    /// <summary>
    /// Border 0 runs to the right from the top left corner of the piece, border 1 runs down from
    /// its top right corner.
    /// </summary>
    public Vector2 getBorderStart(int x, int y, int border)
    {
        return getPieceStart(x, y) + new Vector2(border == 0 ? 0 : pieceSize, pieceSize);
    }

    /// <summary>
    /// Copies each piece's square with its margins from the picture into a width x height buffer.
    /// </summary>
    public Color32[] RemapTexture(Texture2D texture)
    {
        Color32[] source = texture.GetPixels32();
        Color32[] mapped = new Color32[width * height];
        int step = pieceSize + 2 * _extraSize;

        for (int my = 0; my < height; my++)
        {
            int sy = Mathf.Clamp(my - 2 * _extraSize * pieceIndex(my, step, _yPieces), 0, texture.height - 1);
            for (int mx = 0; mx < width; mx++)
            {
                int sx = Mathf.Clamp(mx - 2 * _extraSize * pieceIndex(mx, step, _xPieces), 0, texture.width - 1);
                mapped[my * width + mx] = source[sy * texture.width + sx];
            }
        }
        return mapped;
    }

    private int pieceIndex(int position, int step, int count)
    {
        return Mathf.Clamp((position + _extraSize) / step, 0, count - 1);
    }
}
