/*
 * A drag-drop item for a puzzle piece that passes NGUI input on to its PuzzlePiece. Drag-drop
 * start calls pickUpAt, each drag step calls moveTo with the pointer in world space, and release
 * calls releaseAt, saying whether the piece ended in the scroller container. While _disabled is
 * set, dragging is blocked and presses instead play the group's alpha animation. Collider size
 * switches between the scroller cell size and the widget's own size through delayed Invoke calls.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIButtonColor))]
[RequireComponent(typeof(UIDragScrollView))]
public class Draggable : UIDragDropItem
{
	public PuzzleStack puzzleStack;
	/// <summary>
	/// Shared by every instance: each Start appends its widget, and the list keeps growing until
	/// clearSiblings replaces it with an empty array.
	/// </summary>
	private static UIWidget[] siblings = new UIWidget[0];
	public PuzzlePiece puzzlePiece;
	public Vector3 offset = Vector3.zero;

	private BoxCollider _collider;
	private Vector3 originalPosition;
	private UIWidget _widjet;
	private UIButtonColor _button;
	private UIDragDropItem dragPiece;
    private BoxColliderHider colliderHider;

	private bool _picked;
	private bool _dragged;
	private Vector3 _dragStart;

	const float zMin = -1f, zMax = -0.5f;
	private Vector3 curPosition;
	private Vector3 pointerPosition;
	private Transform oldParent;
	private float _dragTreshold = 0.15f;
	private bool _disabled = false;
	
	public bool isDisabled {
		get { return _disabled; }
	}
    
    private bool isColliderInit = false;
    private Vector3 tempPointerPosition = Vector3.one;

    private float colliderInvokeTime = 0.01f;

    private UIDragDropItem.Restriction delayedRestriction;

	public void Dispose ()
	{
		// Unity's overloaded equality makes this false once the object is destroyed, so a late
		// Dispose skips CancelInvoke.
		if (this != null)
			this.CancelInvoke ("DelayedUpdate");
	}

	public void Init (PuzzlePiece puzzlePiece)
	{
		this.puzzlePiece = puzzlePiece;
	}


	protected override void Awake ()
	{
		_collider = gameObject.GetComponent<BoxCollider> ();
		_widjet = gameObject.GetComponent<UIWidget> ();
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
		_button = gameObject.GetComponent<UIButtonColor> ();
		_button.tweenTarget = gameObject;
		_button.duration = 0f;
		_button.defaultColor = Color.white;
        dragPiece = gameObject.GetComponent<UIDragDropItem>();
        dragPiece.interactable = true;
        dragPiece.restriction = UIDragDropItem.Restriction.Horizontal;

    	siblings = ArrayWizard.Add (siblings, _widjet);
        colliderHider = gameObject.AddComponent<BoxColliderHider>();
	}

	public static void clearSiblings ()
	{
		siblings = new UIWidget[0];
	}

	public void dragTo (ref Vector3 pointerPosition)
	{
		// The piece goes to pointer plus offset; moved turns true once it is more than 0.1 world
		// units from originalPosition (set in OnDragDropStart) and is not reset here.
		curPosition = pointerPosition + offset;

        mTrans.position = curPosition;
            
        if (!puzzlePiece.moved)
        {
            if ((curPosition - originalPosition).magnitude > 0.1f)
            {
                puzzlePiece.moved = true;
            }
        }
	}

	protected override void OnPress (bool isPressed)
	{
		// While disabled, pressing a locked piece plays its group's alpha animation forward, and
		// any other press or release plays it in reverse; nothing plays once the puzzle is
		// finished, and the base press handling is skipped.
		if (_disabled) {
			if (!Puzzle.sharedInstance.isFinished) {
				if (isPressed && puzzlePiece.locked) {
					puzzlePiece.getGroup ().PlayAlpfaAnimation (puzzlePiece.getGroup ().getMembers (), true);
				} else {
					puzzlePiece.getGroup ().PlayAlpfaAnimation (puzzlePiece.getGroup ().getMembers (), false);
				}
			}

			return;
		}
		
		base.OnPress (isPressed);
	}

	protected override void OnDrag (Vector2 delta)
	{
		if (!interactable)
			return;
        // Prevent the object from moving unless it's being dragged with the mouse
        if (!mDragging || !enabled || mTouch != UICamera.currentTouch)
            return;

		// _picked is set only after OnDragDropStart or EnableCollider, so drag events before
		// pickup do not move the piece.
		if (!_disabled && _picked) {
			pointerPosition = getPointerPosition ();
			puzzlePiece.moveTo (ref pointerPosition);
		}
	}

	protected override void OnDragStart ()
	{
		if (!interactable)
			return;

        if (!enabled || mTouch != UICamera.currentTouch)
        {
            return;
        }

		// Horizontal starts a drag only when sideways travel is at least half the vertical travel;
		// with totalDelta (10, 30), 10 < 15, so no drag starts here. Vertical is the mirror case,
		// and PressAndHold never starts from this method.
		if (restriction != UIDragDropItem.Restriction.None) {
			if (restriction == UIDragDropItem.Restriction.Horizontal) {
				Vector2 totalDelta = mTouch.totalDelta;
				if (Mathf.Abs (totalDelta.x) < Mathf.Abs (totalDelta.y * 0.5f))
					return;
			} else if (restriction == UIDragDropItem.Restriction.Vertical) {
				Vector2 totalDelta = mTouch.totalDelta;
				if (Mathf.Abs (totalDelta.x * 0.5f) > Mathf.Abs (totalDelta.y))
					return;
			} else if (restriction == UIDragDropItem.Restriction.PressAndHold) {
				return;
			}
		}

		StartDragging ();
	}

	protected override void OnDragDropStart ()
	{
        if (_disabled)
            return;

		base.OnDragDropStart ();
		puzzlePiece.pickUpAt (getPointerPosition ());
        puzzlePiece.moved = false;
        originalPosition = mTrans.position;
		_picked = true;
	}

	protected override void OnDragDropRelease (GameObject surface)
	{
		// The parent is read before the base release, which may reparent the item; releaseAt is
		// then told whether the new parent is the scroller container, and the press and touch
		// state is reset so the next press starts fresh.
		oldParent = mParent;
		base.OnDragDropRelease (surface);
		puzzlePiece.releaseAt (getPointerPosition (), mParent == Puzzle.sharedInstance.containerScrollerTransform);
		UpdateScrollView ();
		_dragged = false;
		_picked = false;
		mPressed = false;
		mTouch = null;
	}

	public void EnableCollider ()
	{
		_collider.enabled = true;
		dragPiece = gameObject.GetComponent<UIDragDropItem> ();
		dragPiece.interactable = true;
		dragPiece.restriction = UIDragDropItem.Restriction.Horizontal;
		interactable = true;
		_picked = true;
	}


	public void UpdateScrollView ()
	{
		if (mDragScrollView != null) {
			mDragScrollView.scrollView = GetComponentInParent<UIScrollView> ();
		}
	}
	
	private Vector3 getPointerPosition ()
	{
		// Mouse x and y replace the stored vector's x and y, and its z is kept from the last call
		// before the main camera converts it to world space.
		tempPointerPosition.x = Input.mousePosition.x;
		tempPointerPosition.y = Input.mousePosition.y;
		tempPointerPosition = ServiceLocator.sharedInstance.MainCamera.ScreenToWorldPoint (tempPointerPosition);
		return tempPointerPosition;
	}

	public void PuttedToScroller (bool isOnScroller)
	{
		// On the scroller, widget auto-resizing is turned off so the square cell size set later is
		// not overwritten.
		_widjet.autoResizeBoxCollider = !isOnScroller;
		if (isOnScroller) {
			Invoke ("ResizeColliderToScrollerSize", colliderInvokeTime);
		} else {
			Invoke ("ResizeCollider", colliderInvokeTime);
		}
		// Only the first call waits 0.01 s before resizing; every later call passes zero delay.
		if (!isColliderInit) {
			isColliderInit = true;
			colliderInvokeTime = 0;
		}
	}

	private void ResizeColliderToScrollerSize ()
	{
		// A square collider whose side is the scroller's cell height.
		_collider.size = Vector2.one * Puzzle.sharedInstance.containerScroller.cellHeight;
	}
	
	private void ResizeCollider ()
	{
		_widjet.ResizeCollider ();
	}

	public void disableDrag ()
	{
		_disabled = true;
	}

	public void enableDrag ()
	{
		_disabled = false;
	}

	public void enableDragge (bool checkLock)
	{
		_disabled = false;
		if (checkLock) {
			puzzlePiece.tryToLock ();
		}
	}

	public void SetPickedByAnimation (bool isPicked)
	{
		_picked = isPicked;
		// While animation holds the piece, its collider is off so it cannot be pressed.
		mCollider.enabled = !isPicked;
	}

	public bool IsPicked ()
	{
		return _picked;
	}

	public void UpdateDraggableRestrictions (UIDragDropItem.Restriction restriction)
	{
		// Before Start runs, dragPiece is null, so the restriction is stored and applied 0.01 s
		// later by DelayedUpdate, which assumes dragPiece has been set by then.
		if (dragPiece != null) {
			dragPiece.restriction = restriction;
		} else {
			delayedRestriction = restriction;
			Invoke ("DelayedUpdate", 0.01f);
		}
	}

	private void DelayedUpdate ()
	{
		dragPiece.restriction = delayedRestriction;
	}

	void OnDestroy()
    {
		// Cancels a pending delayed restriction so it does not run after destruction.
		CancelInvoke("DelayedUpdate");
	}
}
