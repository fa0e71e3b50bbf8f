/*
 * Base for puzzle pieces: sets the widget to the grid's piece pixel size, and stores that width
 * divided by the scale factor as the field size. setFitModeToField and setFitModeToScroller switch
 * between that size and the shared scroller size.
 */
using UnityEngine;

public class PuzzleElement : RectangleObject
{
    public Puzzle puzzle;
    public static float presetPieceSizeWhenOnScroller = 60;
	protected float pieceSizeWhenOnField;
    protected bool isPieceInScrollerShouldBeShrinked = true;
    
    public PuzzleElement(int id, Puzzle pzl, Transform container) : base(id, pzl, container)
    {
        puzzle = pzl;
        setSize(PuzzleGrid.getPiecePixelSize());
        // A 120-pixel widget at scale factor 2 gives a field size of 60.
        pieceSizeWhenOnField = _widget.width / ScaleFactorBehaviour.instance.GetScaleFactor();
    }

    public override string getNamePrefix()
    {
        return "piece_";
    }

    public int getID()
    {
        return _id;
    }

    protected float setFitMode(float size)
    {
        // The cast drops any fraction, yet the requested float is what is returned.
        setSize((int)size);
        return size;
    }

    protected float setFitModeToField()
    {
        return setFitMode(pieceSizeWhenOnField);
    }

    protected float setFitModeToScroller()
    {
        return setFitMode(presetPieceSizeWhenOnScroller);
    }
}
