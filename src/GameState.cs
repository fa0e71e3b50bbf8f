/*
 * What the player chose for the game in play: the picture (its set's alias and its index), the mode,
 * whether pieces rotate, and whether the game scene starts a new game or continues the saved one.
 * Each of the seven modes cuts the picture into a field of its own size, from 4 x 3 up to 14 x 10
 * pieces.
 */
public static class GameState
{
    public const int TotalModes = 7;

    private static readonly GameFiledSize[] fieldSizes =
    {
        new GameFiledSize(4, 3),
        new GameFiledSize(6, 4),
        new GameFiledSize(7, 5),
        new GameFiledSize(8, 6),
        new GameFiledSize(10, 7),
        new GameFiledSize(12, 9),
        new GameFiledSize(14, 10)
    };

    public static int Mode;
    public static string PictureSetAlias;
    public static bool isStartedNewGame;

    private static int index;
    private static bool rotation;

    public static int GetIndex()
    {
        return index;
    }

    public static void SetIndex(int value)
    {
        index = value;
    }

    public static bool GetRotation()
    {
        return rotation;
    }

    public static void SetRotation(bool value)
    {
        rotation = value;
    }

    public static GameFiledSize getFieldSize()
    {
        return fieldSizes[Mode];
    }

    public static int GetPiecesCount()
    {
        return GetPiecesCount(Mode);
    }

    public static int GetPiecesCount(int mode)
    {
        return fieldSizes[mode].Xcount * fieldSizes[mode].Ycount;
    }
}
