/*
 * Represents one puzzle piece as an NGUI widget and moves it between the scroller, filter, overlay
 * and field containers. The constructor wires a position tween, a fade-in tween, a sprite, a
 * one-piece group registered in the shared PuzzleStack, and Draggable, PieceRotation and EasedSnap
 * components. A drag runs pickUpAt, then moveTo, then releaseAt or releaseAfterRotation. Other
 * pieces in the group follow the grabbed one and land at offsets taken from their solved grid
 * cells, snapped by tweens whose end calls snapToTarget. snapToTarget stores grid coordinates,
 * saves once no group member is still tweening, and may lock the piece in place.
 */
using UnityEngine;
using PuzzleGame.Game.Piece;

public class PuzzlePiece : PuzzleElement
{
    /// <summary>
    /// Grid coordinates given to pieces that are not on the field, far outside any real grid cell.
    /// </summary>
    private static Vector2 safePosition = new Vector2(-10000, -10000);
    public PieceRotation pieceRotation;
    public Draggable draggable;
    public PuzzleStack puzzleStack;
    /// <summary>
    /// onField and isFiltered are read by PuzzlePieceState.Update to pick the saved container:
    /// onField wins, then isFiltered, otherwise the scroller.
    /// </summary>
    public bool onField = false;
    public bool isFiltered = false;
    public bool isMouseDown = false;
    public bool isTweenToSnapPosition = false;

    private PiecesGroup _group;
    private TweenAlpha _tweenAlpha;
    private TweenPosition _tweenPosition;
    /// <summary>
    /// True from a pick-up until the matching release; pick-up calls return early while it is set,
    /// and move and release calls are ignored while it is clear.
    /// </summary>
    private bool _picked = false;
    /// <summary>
    /// Set only through tryToLock; once true, snapToTarget skips further lock attempts and forwards
    /// the state to the group.
    /// </summary>
    public bool locked = false;
    public bool moved = false;
    public int[] neighborsMap = new int[0]; // relatively specified tetragonal neumann neighborhood
    private int[] _neighbors = new int[0]; // absolute neighbors
    private Vector2 _coordinates;

    private PuzzlePieceSprite _sprite;
    private EasedSnap _easedSnap;
    /// <summary>
    /// Grid coordinates to apply when the position tween started by easingStart finishes.
    /// </summary>
    private Vector2 snapTarget = Vector2.zero;

    /// <summary>
    /// Order matters here: _sprite and _group must exist before PieceRotation.Init receives them,
    /// and puzzle.puzzleStack must already exist because the new group is registered in it under
    /// this piece's id.
    /// </summary>
    public PuzzlePiece(Puzzle puzzle, int id, Transform container)
        : base(id, puzzle, container)
    {
        // The position tween is created idle, in world space and unaffected by time scale;
        // easingStart fills in its endpoints each time the piece snaps.
        _tweenPosition = getGo().AddComponent<TweenPosition>();
        _tweenPosition.enabled = false;
        _tweenPosition.tweenFactor = 0;
        _tweenPosition.worldSpace = true;
        _tweenPosition.ignoreTimeScale = true;

        // Fade-in from alpha 0 to 1 over 0.4 s; when it finishes, OnShadow turns the sprite shadow
        // back on.
        _tweenAlpha = getGo().AddComponent<TweenAlpha>();
        _tweenAlpha.enabled = false;
        _tweenAlpha.duration = 0.4f;
        _tweenAlpha.from = 0;
        _tweenAlpha.to = 1;
        _tweenAlpha.tweenFactor = 0;
        _tweenAlpha.AddOnFinished(new EventDelegate(OnShadow));

        CurveTweenAlpa();

        isMouseDown = false;

        setFitModeToScroller();

        puzzleStack = puzzle.puzzleStack;
        _sprite = new PuzzlePieceSprite(id, getTransform(), puzzle);
        _sprite.InitDelegates(() => _widget.width, () => pieceRotation.CurrentRotation);

        // Every piece starts as its own group whose id equals the piece id, which is why
        // PuzzleStack can store groups by piece id.
        _group = new PiecesGroup(id, puzzle, this);
        puzzleStack.addGroup(id, _group);

        draggable = getGo().AddComponent<Draggable>();
        draggable.Init(this);
        
        pieceRotation = getGo().AddComponent<PieceRotation>();
        pieceRotation.Init(this, _sprite, _group);

        _easedSnap = getGo().AddComponent<EasedSnap>();
        _easedSnap.piece = this;

        setNeighbors();

        // A new game places every piece at the grid cell of its own id, which is its solved cell;
        // a resumed game starts the piece in the scroller, stacked vertically by id.
        if (GameState.isStartedNewGame)
        {
            putToField(true);
            setCoordinates(id);
        }
        else
        {
            putToScroller(true);
            // Example: id 4 with cellHeight 100 sits at local y 400; x and z are kept.
            getTransform().localPosition = new Vector3(getTransform().localPosition.x, id * puzzle.containerScroller.cellHeight, getTransform().localPosition.z);
        }
    }

    public int[] Neighbors
    {
        get { return _neighbors; }
    }

    /// <summary>
    /// Count of absolute neighbors still held; removeNeighbor lowers it.
    /// </summary>
    public int NeighborsLeft
    {
        get { return _neighbors.Length; }
    }

    /// <summary>
    /// Tween callbacks are cleared before the helpers are torn down, so finish events no longer
    /// call back into this piece; the GameObject is then destroyed immediately.
    /// </summary>
    public void Dispose()
    {
        _tweenAlpha.onFinished.Clear();
        _tweenPosition.onFinished.Clear();

        _group.Dispose();
        pieceRotation.Dispose();
        draggable.Dispose();

        _sprite.Dispose();
        _sprite = null;

        MonoBehaviour.DestroyImmediate(getGo());
    }

    /// <summary>
    /// Each stack level takes three depth values: level d puts the widget at 3d+3 and the sprite
    /// just below at 3d+2, so level 0 gives 3 and 2 and level 1 gives 6 and 5. The only difference
    /// from the Depth setter is that false is passed to the sprite.
    /// </summary>
    public void SetDepthWithoutShadow(int depth)
    {
        _widget.depth = (depth + 1) * 3;
        _sprite.Depth((depth + 1) * 3 - 1, false);
    }

    public int Depth
    {
        set
        {
            _widget.depth = (value + 1) * 3;
            _sprite.Depth((value + 1) * 3 - 1, true);
        }
    }

    public void MarkParentAsChanged()
    {
        NGUITools.MarkParentAsChanged(_widget.cachedGameObject);
    }

    public Vector2 getCoordinates()
    {
        return this._coordinates;
    }

    /// <summary>
    /// Converts a grid index to x and y through PuzzleGrid, so setCoordinates(id) puts a piece on
    /// its solved cell.
    /// </summary>
    public void setCoordinates(int point)
    {
        setCoordinates(PuzzleGrid.indexToX(point), PuzzleGrid.indexToY(point));
    }

    public void setCoordinates(int x, int y)
    {
        _coordinates.x = x;
        _coordinates.y = y;
        applyCoordinateChange();
    }

    public void setCoordinates(Vector2 v)
    {
        this._coordinates = v;
        applyCoordinateChange();
    }

    /// <summary>
    /// Every setCoordinates overload ends here, so the world position follows _coordinates through
    /// PuzzleGrid; a direct write to _coordinates, as in putToScroller, does not move the piece.
    /// </summary>
    private void applyCoordinateChange()
    {
        getTransform().position = PuzzleGrid.coordinatesToPosition(_coordinates);
    }

    /// <summary>
    /// Entry point for a drag: picks this piece without changing its parent, then lets the group
    /// pick up the remaining members.
    /// </summary>
    public void pickUpAt(Vector3 pointerPosition)
    {
        if (_picked)
        {
            // piece was already picked up by the action of picking up a group which contains it
            return;
        }
        pickUpPieceAt(ref pointerPosition, false);
        _group.pickUpAt(ref pointerPosition);
    }

    /// <summary>
    /// isPickedByGroup is passed on as the reparenting flag, so only pieces picked through their
    /// group are moved under the overlay container.
    /// </summary>
    public void pickUpPieceAt(ref Vector3 pointerPosition, bool isPickedByGroup)
    {
        if (_picked)
        {
            // piece was already picked up by the action of picking up a group which contains it
            return;
        }
        putToOverlay(isPickedByGroup);
        // Offset from pointer to piece, kept so the piece does not jump onto the pointer;
        // releaseAt adds it back. Example: piece at (10,5) and pointer at (12,4) give offset
        // (-2,1).
        draggable.offset = getTransform().position - pointerPosition;
        this._picked = true;
    }

    public void moveTo(ref Vector3 pointerPosition)
    {
        if (!_picked)
        {
            // piece was not picked up, so it has to be ignored
            return;
        }
        draggable.dragTo(ref pointerPosition);
        _group.dragTo(ref pointerPosition);
    }
    
    /// <summary>
    /// Used when a rotation ends the drag: the grid index nearest the pointer becomes this piece's
    /// snap target and the other members are placed around it, without the _picked checks,
    /// reparenting or sound of releaseAt.
    /// </summary>
    public void releaseAfterRotation(Vector3 pointerPosition)
    {
        var newPosition = PuzzleGrid.closestPointIndex(pointerPosition);
        _easedSnap.snapTo(new Vector2(PuzzleGrid.indexToX(newPosition), PuzzleGrid.indexToY(newPosition)));

        var members = _group.getMemberPieces();
        foreach (var piece in members)
        {
            if (piece.getID() == _id) continue;
            piece.releaseAfterParentUpdate(newPosition, _id);
        }

        // The argument is the grid shift between the landing cell and this piece's solved cell,
        // its id.
        _group.catchNeighbors(PuzzleGrid.indexToCoordinates(newPosition) - PuzzleGrid.indexToCoordinates(_id));
        puzzle.zUpdate();
    }

    /// <summary>
    /// Places a follower relative to the grabbed piece: the difference between their solved cells
    /// is rotated by the negated current rotation and added to the parent's landing cell. Example:
    /// at rotation 0, a piece whose id lies one cell right of the parent's lands one cell right of
    /// the parent's new cell.
    /// </summary>
    private void releaseAfterParentUpdate(int gridPosition, int parent)
    {
        var shift = PuzzleGrid.RotateCoordinates(-pieceRotation.CurrentRotationInDegrees, PuzzleGrid.indexToCoordinates(_id) - PuzzleGrid.indexToCoordinates(parent));
        var newPosition = PuzzleGrid.indexToCoordinates(gridPosition) + shift;
        _easedSnap.snapTo(newPosition);
    }

    public void releaseAt(Vector3 pointerPosition, bool parentScroll)
    {
        if (!_picked)
        {
            // piece was not picked up, so it has to be ignored
            return;
        }

        // Where the piece itself would sit, not where the pointer is.
        var movePosition = pointerPosition + draggable.offset;
        // Going back to the scroller needs parentScroll, a drop point inside the scroll mask and a
        // single loose piece; any larger group lands on the field.
        if (parentScroll && isOnScroller(movePosition) && _group.getGroupSize() <= 1)
        {
            putToScroller(false);
            SaveGameManager.UpdateAndSave();
        }
        else
        {
            var newPosition = PuzzleGrid.closestPointIndex(movePosition);
            _easedSnap.snapTo(new Vector2(PuzzleGrid.indexToX(newPosition), PuzzleGrid.indexToY(newPosition)));

            // Every member, this piece included, is moved under the field container; followers
            // also clear their _picked flag through releaseWhenParentAt.
            var members = _group.getMemberPieces();
            foreach (var piece in members)
            {
                if (piece.getID() != _id)
                {
                    piece.releaseWhenParentAt(newPosition, _id);
                }
                piece.putToField(true);
            }

            _group.catchNeighbors(PuzzleGrid.indexToCoordinates(newPosition) - PuzzleGrid.indexToCoordinates(_id));
            puzzle.zUpdate();

            MusicPlayer.PlayPiecePutToFieldSound();
        }

        // Border pieces refresh the filter button state after either outcome.
        if (isBorderPiece())
        {
            puzzle.uiGameController.UpdateButtonFilterState();
        }

        this._picked = false;
    }

    /// <summary>
    /// Skips members that were not picked up along with the group.
    /// </summary>
    private void releaseWhenParentAt(int gridPosition, int parent)
    {
        if (!_picked)
        {
            // piece was not picked up, so it has to be ignored
            return;
        }
        releaseAfterParentUpdate(gridPosition, parent);
        this._picked = false;
    }

    /// <summary>
    /// Starts the snap animation with endpoints and duration from the caller; when the tween
    /// finishes, snapToTargetTweenCallback applies target as grid coordinates.
    /// </summary>
    public void easingStart(Vector2 from, Vector2 to, float duration, Vector2 target)
    {
        isTweenToSnapPosition = true;
        snapTarget = target;
        _tweenPosition.tweenFactor = 0;
        _tweenPosition.from = from;
        _tweenPosition.to = to;
        _tweenPosition.duration = duration;
        _tweenPosition.SetOnFinished(snapToTargetTweenCallback);
        // This second assignment is the one in effect: the tween starts at from scaled by 0.98, so
        // (100, 50) becomes (98, 49).
        _tweenPosition.from = from*0.98f;
        _tweenPosition.PlayForward();
    }

    private void snapToTargetTweenCallback()
    {
        isTweenToSnapPosition = false;
        this.snapToTarget(snapTarget);
    }

    /// <summary>
    /// Applies the grid coordinates, then checks whether any group member still has its position
    /// tween enabled. Depth order is refreshed and the game saved only when none does and the
    /// puzzle is not finished, so pieces that land while others still move do not save.
    /// </summary>
    public void snapToTarget(Vector2 target)
    {
        this.setCoordinates(target);
        var groupTweening = false;
        foreach (var piece in _group.getMemberPieces())
        {
            if (piece._tweenPosition.enabled)
            {
                groupTweening = true;
                break;
            }
        }
        if (!groupTweening)
        {
            puzzle.zUpdate();
            if (!puzzle.finished())
            {
                SaveGameManager.UpdateAndSave();
            }
        }
        // Locking is tried only while unlocked, and the group is told whenever this piece ends up
        // locked.
        if (!locked )
        {
            tryToLock();
        }
        if (locked)
        {
            _group.UpdateLockStatus();
        }
    }

    private bool isAngelInGroup()
    {
        foreach (PuzzlePiece member in _group.getMemberPieces())
        {
            if (member.isAngelPiece())
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when the current coordinates are a grid corner, with x at 0 or X-1 and y at 0 or Y-1.
    /// On a 5×4 grid, (4,0) qualifies and (4,2) does not.
    /// </summary>
    private bool isAngelPiece()
    {
        return (_coordinates.x == 0 || _coordinates.x + 1 == PuzzleGrid.X) && (_coordinates.y == 0 || _coordinates.y + 1 == PuzzleGrid.Y);
    }

    /// <summary>
    /// Acts only when the is_sticking_enabled setting is on: it disables dragging and returns true
    /// for a qualifying piece, and clears locked otherwise. With the setting off, locked is left
    /// unchanged and false is returned.
    /// </summary>
    public bool tryToLock()
    {
        if(SettingsManager.GetBoolean("is_sticking_enabled"))
        {
            // Requires the piece to be on its solved cell and its group to hold a corner piece and
            // more than 9 pieces, e.g. a 10-piece group touching a corner; rotation is checked
            // next.
            var isOriginalPosition = PuzzleGrid.coordinatesToIndex(_coordinates) == _id && isAngelInGroup() && _group.getGroupSize() > 9;
            if (isOriginalPosition && pieceRotation.IsRightRotation)
            {
                draggable.disableDrag();
                locked = true;
                return true;
            }
            else
            {
                locked = false;
            }
        }

        return false;
    }

    /// <summary>
    /// Judged by id, the solved cell, not by where the piece lies: first or last row, or first or
    /// last column. With X = 5 and 25 pieces, id 9 is border since 10 % 5 == 0, while id 7 is not.
    /// </summary>
    public bool isBorderPiece()
    {
        return ((_id < PuzzleGrid.X || _id >= puzzle.getSize() - PuzzleGrid.X) || (_id % PuzzleGrid.X == 0 || (_id + 1) % PuzzleGrid.X == 0));
    }

    // set the info about absolute neighbors
    public void setNeighbors()
    {
        // Both arrays come from the id alone, so they describe neighbors in the solved grid, not
        // current placement.
        neighborsMap = PuzzleGrid.getNeighborsMap(_id);
        _neighbors = ArrayWizard.MassOperation(neighborsMap, "+", _id);
    }

    public void removeNeighbor(int neightbor)
    {
        _neighbors = ArrayWizard.Remove(_neighbors, neightbor);
    }

    public PiecesGroup getGroup()
    {
        return _group;
    }

    public int getGroupID()
    {
        return _group.getID();
    }

    /// <summary>
    /// Only replaces the reference; the group's own membership is not touched here.
    /// </summary>
    public void setGroup(PiecesGroup group)
    {
        _group = group;
    }

    public bool isContainerOverlay()
    {
        return getTransform().parent == puzzle.containerOverlay;
    }

    /// <summary>
    /// Same field-mode setup as putToField, but under the overlay container used during drags; with
    /// changeParent false the parent is left as is.
    /// </summary>
    private void putToOverlay(bool changeParent)
    {
        if (changeParent)
        {
            getTransform().SetParent(puzzle.containerOverlay.transform);
            MarkParentAsChanged();
        }

        setFitModeToField();
        _sprite.UpdateShadow();
        draggable.PuttedToScroller(false);
        onField = true;
        isFiltered = false;

        draggable.enableDrag();
        draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
    }

    private void putToField(bool changeParent)
    {
        if (changeParent)
        {
            getTransform().SetParent(puzzle.containerField.transform);
            MarkParentAsChanged();
        }

        setFitModeToField();
        _sprite.UpdateShadow();
        draggable.PuttedToScroller(false);
        onField = true;
        isFiltered = false;

        draggable.enableDrag();
        draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
    }

    /// <summary>
    /// With the border filter toggle on, non-border pieces are sent to the filter container instead
    /// of the scroller.
    /// </summary>
    public void putToScroller(bool changeParent)
    {
        if (puzzle.BorderFilterToggle.value && !isBorderPiece())
        {
            putToContainer((int) ContainerType.Filter, true);
        }
        else
        {
            // Written directly rather than through applyCoordinateChange, so the transform is not
            // moved to a grid position.
            _coordinates = safePosition;
            if (changeParent)
            {
                getTransform().SetParent(puzzle.containerScrollerTransform);
                MarkParentAsChanged();
            }

            setFitModeToScroller();
            _sprite.UpdateShadow();
            draggable.PuttedToScroller(true);
            onField = false;
            isFiltered = false;

            draggable.enableDrag();
            // Scroller pieces may only be dragged horizontally.
            draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.Horizontal);
        }
    }

    /// <summary>
    /// Hides the piece: it cannot be dragged, and setCoordinates(safePosition) moves its transform
    /// to the position of that far-off cell.
    /// </summary>
    private void putToFilter(bool changeParent)
    {
        if (changeParent)
        {
            getTransform().SetParent(puzzle.containerFilter.transform);
            MarkParentAsChanged();
        }

        draggable.PuttedToScroller(false);
        onField = false;
        isFiltered = true;

        draggable.disableDrag();
        setCoordinates(safePosition);
        draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
    }

    /// <summary>
    /// Codes match those saved by PuzzlePieceState: 0 field, 1 scroller, 2 filter, 3 overlay; any
    /// other value does nothing.
    /// </summary>
    public void putToContainer(int container, bool changeParent)
    {
        switch (container)
        {
            case 0:
                putToField(changeParent);
            break;
            case 1:
                putToScroller(changeParent);
                break;
            case 2:
                putToFilter(changeParent);
            break;
            case 3:
                putToOverlay(changeParent);
                break;
        }
    }

    private Vector3[] tempCorners = new Vector3[4];

    /// <summary>
    /// NGUI world corners run bottom-left, top-left, top-right, bottom-right, so corners 0 and 2
    /// bound the mask; points on the edges count as inside.
    /// </summary>
    private bool isOnScroller(Vector2 position)
    {
        tempCorners = puzzle.scrollMask.worldCorners;
        return ((position.x >= tempCorners[0].x) && (position.x <= tempCorners[2].x))
            && ((position.y >= tempCorners[0].y) && (position.y <= tempCorners[2].y));
    }

    public void UpdateScrollView()
    {
        this.draggable.UpdateScrollView();
    }

    /// <summary>
    /// Lighter teardown than Dispose: cleans the sprite and destroys the GameObject, without the
    /// tween, group, rotation and drag teardown that Dispose performs.
    /// </summary>
    public void Clean()
    {
        _sprite.Clean();
        GameObject.DestroyImmediate(this.getGo());
    }

    /// <summary>
    /// Rewinds the fade-in before playing, so it restarts from alpha 0 each time.
    /// </summary>
    public void PlayTweenAlpha()
    {
        _tweenAlpha.tweenFactor = 0;
        _tweenAlpha.PlayForward();
    }

    public void ChangeAplha(float alpha)
    {
        getGo().GetComponent<UIWidget>().alpha = alpha;
    }

    /// <summary>
    /// Alpha keyframes: 0 at time 0, still 0 at 0.35, then 1 at 0.4, so the piece stays invisible
    /// for most of that span and appears in the last step.
    /// </summary>
    private void CurveTweenAlpa()
    {
        int keyNum = 3;
        Keyframe[] pKey = new Keyframe[keyNum];
        pKey[0].time = 0f;
        pKey[0].value = 0f;
        pKey[1].time = 0.35f;
        pKey[1].value = 0f;
        pKey[2].time = 0.4f;
        pKey[2].value = 1f;
        _tweenAlpha.animationCurve.keys = pKey;
    }

    public void OnShadow()
    {
        _sprite.ShadowEnabled = true;

    }
    public void OffShadow()
    {
        _sprite.ShadowEnabled = false;
    }

    public void DoFlash()
    {
        _sprite.DoFlash();
    }

    public void DoAlphaF()
    {
        _sprite.DoAlphaForward();
    }

    public void DoAlphaR()
    {
        _sprite.DoAlphaRevers();
    }

    //Xml serialization in PuzzleState
}
