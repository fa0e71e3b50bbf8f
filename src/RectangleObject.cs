/*
 * Base for a UI rectangle tied to an id. It creates a GameObject named by a virtual prefix plus
 * the id, puts it on the scroller panel's layer, parents it, and adds the UIWidget that
 * getTransform and setSize use.
 */
using UnityEngine;

public class RectangleObject
{
    protected int _id;
    protected GameObject _cachedGameObject;
    protected UIWidget _widget;

    public RectangleObject(int id, Puzzle puzzle, Transform parent)
    {
        _id = id;
        // getName calls the virtual getNamePrefix, so a subclass override already applies here;
        // PuzzlePieceSprite yields sprite_ plus the id.
        _cachedGameObject = new GameObject(getName());
        _cachedGameObject.layer = puzzle.scrollerScrollView.panel.cachedGameObject.layer;
        _cachedGameObject.transform.SetParent(parent.transform, false);
        _widget = _cachedGameObject.AddComponent<UIWidget>();
    }

    public RectangleObject(int id, Puzzle puzzle, Transform parent, int size) : this(id, puzzle, parent)
    {
        setSize(size);
    }

    public virtual string getNamePrefix()
    {
        return "Rectangle_";
    }

    public GameObject getGo()
    {
        return _cachedGameObject;
    }

    public Transform getTransform()
    {
        return _widget.cachedTransform;
    }

    protected string getName()
    {
        return getNamePrefix() + _id;
    }

    protected void setSize(int size)
    {
        setSize(size, size);
    }

    protected void setSize(int x, int y)
    {
        _widget.width = x;
        _widget.height = y;
    }
}
