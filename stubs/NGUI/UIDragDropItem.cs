// Stand-in for NGUI's UIDragDropItem: an object that the finger picks up and drags once the touch
// passes the drag threshold (along the allowed direction), moving with the finger, and that is
// dropped when the finger lifts. While it is dragged its collider and drag-scroll view are off.
// On release it goes under the drop container below the finger (UIDragDropContainer), or back under
// the parent it had; that parent's grid then lays its children out again.
using System.Collections;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public Restriction restriction = Restriction.None;
	public bool interactable = true;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIButton mButton;
	protected UIDragScrollView mDragScrollView;
	protected UICamera.MouseOrTouch mTouch;
	protected bool mDragging;
	protected bool mPressed;

	protected virtual void Awake()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
	}

	protected virtual void Start()
	{
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!interactable)
			return;
		if (isPressed)
		{
			if (!mPressed)
			{
				mTouch = UICamera.currentTouch;
				mPressed = true;
			}
		}
		else if (mPressed && mTouch == UICamera.currentTouch)
		{
			mPressed = false;
			mTouch = null;
		}
	}

	protected virtual void OnDragStart()
	{
		if (!interactable || !enabled || mTouch != UICamera.currentTouch)
			return;
		Vector2 totalDelta = mTouch.totalDelta;
		if (restriction == Restriction.Horizontal && Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y))
			return;
		if (restriction == Restriction.Vertical && Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
			return;
		if (restriction == Restriction.PressAndHold)
			return;
		StartDragging();
	}

	protected virtual void StartDragging()
	{
		if (!interactable || mDragging)
			return;
		mDragging = true;
		OnDragDropStart();
	}

	/// <summary>The dragged item moves with the finger by the screen delta.</summary>
	protected virtual void OnDrag(Vector2 delta)
	{
		var cam = UICamera.currentCamera;
		if (!interactable || !mDragging || !enabled || mTouch != UICamera.currentTouch || cam == null)
			return;
		Vector2 pos = mTouch.pos;
		Vector3 move = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)) - cam.ScreenToWorldPoint(new Vector3(pos.x - delta.x, pos.y - delta.y, 0f));
		move.z = 0f;
		mTrans.position += move;
	}

	protected virtual void OnDragEnd()
	{
		if (!interactable || !enabled || mTouch != UICamera.currentTouch)
			return;
		StopDragging(UICamera.hoveredObject);
	}

	protected void StopDragging(GameObject go)
	{
		if (!mDragging)
			return;
		mDragging = false;
		OnDragDropRelease(go);
	}

	/// <summary>The drag begins: remember the parent and take the collider and drag-scroll view out of play.</summary>
	protected virtual void OnDragDropStart()
	{
		if (mDragScrollView != null)
			mDragScrollView.enabled = false;
		if (mButton != null)
			mButton.isEnabled = false;
		else if (mCollider != null)
			mCollider.enabled = false;
		mTouch = UICamera.currentTouch;
		mParent = mTrans.parent;
	}

	/// <summary>The item is let go over the surface (or nothing): it goes back under its parent and is in play again.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mButton != null)
			mButton.isEnabled = true;
		else if (mCollider != null)
			mCollider.enabled = true;
		if (mDragScrollView != null)
			mDragScrollView.enabled = true;
		var container = surface != null ? surface.GetComponentInParent<UIDragDropContainer>() : null;
		mTrans.parent = container == null ? mParent : container.reparentTarget != null ? container.reparentTarget : container.transform;
		mParent = mTrans.parent;
		var grid = mParent != null ? mParent.GetComponent<UIGrid>() : null;
		if (grid != null)
			StartCoroutine(RepositionNextFrame(grid));
	}

	// The grid lays its children out once the game has finished moving the dropped item.
	IEnumerator RepositionNextFrame(UIGrid grid)
	{
		yield return null;
		if (grid != null)
			grid.Reposition();
	}
}

/// <summary>Stand-in for NGUI's UIDragDropContainer: an item dropped on it or on what lies below it
/// goes under its reparentTarget (or under it).</summary>
public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
