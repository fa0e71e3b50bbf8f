// Stand-in for NGUI's UICamera, which turns the device's touches into messages on the touched
// objects (OnPress, OnClick, OnDragStart, OnDrag, OnDragEnd, OnDrop, sent with SendMessage). There
// is no device here: the host program plays the finger through Press, Move and Release. Events
// flow only while an enabled UICamera is active; the object under a screen point is the one whose
// enabled collider's world bounds hold it, front-most by widget depth. Unity's own OnMouseDown,
// OnMouseDrag and OnMouseUp go to the pressed collider's object with the same finger.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>One finger on the screen: where it is, how far it moved and what it touches.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
		public GameObject current;
		public GameObject dragged;
		public bool dragStarted;
	}

	static readonly List<UICamera> list = new List<UICamera>();

	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;
	public static Vector2 lastTouchPosition;

	static MouseOrTouch finger;

	/// <summary>How far, in pixels, a touch moves before it counts as a drag.</summary>
	public float touchDragThreshold = 40f;

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
				mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	static UICamera first { get { return list.Count > 0 ? list[0] : null; } }

	/// <summary>Sends a message to the object if it is active, as NGUI does: no receiver is needed.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		try
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}

	/// <summary>Finds the front-most object with an enabled collider under the screen point and keeps it in hoveredObject.</summary>
	public static bool Raycast(Vector3 inPos)
	{
		hoveredObject = null;
		var cam = first;
		if (cam == null)
			return false;
		Vector3 p = cam.cachedCamera.ScreenToWorldPoint(new Vector3(inPos.x, inPos.y, 0f));
		int best = int.MinValue;
		foreach (var go in PlayerLoop.AllGameObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			var col = go.GetComponent<Collider>();
			if (col == null || !col.enabled)
				continue;
			Bounds b = col.bounds;
			if (p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y)
				continue;
			int depth = RaycastDepth(go);
			if (depth >= best)
			{
				best = depth;
				hoveredObject = go;
			}
		}
		return hoveredObject != null;
	}

	// The object's widget depth (or that of its lowest widget below) above its panel's depth.
	static int RaycastDepth(GameObject go)
	{
		var w = go.GetComponent<UIWidget>();
		int depth = 0;
		if (w != null)
			depth = w.depth;
		else
		{
			var below = go.GetComponentsInChildren<UIWidget>();
			if (below.Length > 0)
			{
				depth = int.MaxValue;
				foreach (var c in below)
					depth = Mathf.Min(depth, c.depth);
			}
		}
		var panel = go.GetComponentInParent<UIPanel>();
		return (panel != null ? panel.depth * 1000 : 0) + depth;
	}

	// Makes the touch current for the messages that follow; false while no UICamera takes events.
	static bool Begin(MouseOrTouch touch, Vector2 pos)
	{
		current = first;
		if (current == null)
			return false;
		currentCamera = current.cachedCamera;
		currentTouch = touch;
		lastTouchPosition = pos;
		Input.mousePosition = new Vector3(pos.x, pos.y, 0f);
		return true;
	}

	static void End()
	{
		currentTouch = null;
		current = null;
	}

	/// <summary>The host puts a finger on the object at the screen point: OnPress(true) goes to it. False if no UICamera takes events.</summary>
	public static bool Press(GameObject target, Vector2 screenPos)
	{
		var touch = new MouseOrTouch { pos = screenPos, lastPos = screenPos, pressed = target, current = target };
		finger = null;
		if (!Begin(touch, screenPos))
			return false;
		finger = touch;
		Input.Press(KeyCode.Mouse0);
		hoveredObject = target;
		Notify(target, "OnPress", true);
		Notify(target, "OnMouseDown", null);
		End();
		return true;
	}

	/// <summary>The host moves the finger to the screen point: past the drag threshold the pressed object gets OnDragStart, then OnDrag with each move's delta.</summary>
	public static void Move(Vector2 screenPos)
	{
		var touch = finger;
		if (touch == null || !Begin(touch, screenPos))
			return;
		touch.lastPos = touch.pos;
		touch.pos = screenPos;
		touch.delta = screenPos - touch.lastPos;
		touch.totalDelta += touch.delta;
		touch.current = Raycast(screenPos) ? hoveredObject : null;
		if (!touch.dragStarted && touch.totalDelta.magnitude > current.touchDragThreshold)
		{
			touch.dragStarted = true;
			touch.dragged = touch.pressed;
			Notify(touch.dragged, "OnDragStart", null);
		}
		if (touch.dragStarted && touch.delta != Vector2.zero)
			Notify(touch.dragged, "OnDrag", touch.delta);
		Notify(touch.pressed, "OnMouseDrag", null);
		End();
	}

	/// <summary>The host lifts the finger: OnDragEnd if it dragged, OnPress(false), then OnClick if it did not drag, else OnDrop on the object under it.</summary>
	public static void Release()
	{
		Input.Release(KeyCode.Mouse0);
		var touch = finger;
		finger = null;
		if (touch == null || !Begin(touch, touch.pos))
			return;
		touch.current = Raycast(touch.pos) ? hoveredObject : null;
		if (touch.dragStarted)
			Notify(touch.dragged, "OnDragEnd", null);
		Notify(touch.pressed, "OnPress", false);
		Notify(touch.pressed, "OnMouseUp", null);
		if (!touch.dragStarted)
			Notify(touch.pressed, "OnClick", null);
		else if (touch.current != null)
			Notify(touch.current, "OnDrop", touch.dragged);
		End();
	}
}
