/*
 * Starts an eased move of the piece toward a grid cell, with a duration proportional to the
 * distance, and flags the piece when the left mouse button goes down.
 */
using UnityEngine;

public class EasedSnap : MonoBehaviour
{
	public PuzzlePiece piece;
	public float easingLength = 1f;
	public float easingTime = .2f;
	
	Vector2 target;
	Vector2 targetCoordinates;
	Transform transformation;
	
	void Start ()
	{
		transformation = transform;
	}
	
	public void snapTo (Vector2 _target)
	{
		target = _target;
		targetCoordinates = PuzzleGrid.coordinatesToPosition (target);
		// Duration grows linearly with x-y distance: with easingTime 0.2 and easingLength 1, a
		// distance of 3 gives 0.6 s.
		float duration = easingTime * (new Vector2 (transformation.position.x, transformation.position.y) - targetCoordinates).magnitude / easingLength;
		piece.easingStart (transformation.position, targetCoordinates, duration, target);
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			// The flag is only set here, never cleared.
			piece.isMouseDown = true;
		}
	}
}
