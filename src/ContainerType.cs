/*
 * The containers that PuzzlePiece.putToContainer takes by number: the scroller strip on the screen
 * is 1 and the border filter is 2.
 */
public enum ContainerType
{
    Screen = 1,
    Filter = 2
}
