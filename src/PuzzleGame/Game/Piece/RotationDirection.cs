namespace PuzzleGame.Game.Piece
{
    /// <summary>
    /// A piece's turn clockwise from its right place; each value is its angle in degrees.
    /// </summary>
    public enum RotationDirection
    {
        NORMAL = 0,
        RIGHT90 = 90,
        RIGHT180 = 180,
        RIGHT270 = 270
    }
}
