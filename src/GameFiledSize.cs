/*
 * The size of the puzzle field in pieces: Xcount columns by Ycount rows.
 */
public class GameFiledSize
{
    public readonly int Xcount;
    public readonly int Ycount;

    public GameFiledSize(int xCount, int yCount)
    {
        Xcount = xCount;
        Ycount = yCount;
    }
}
