/*
 * Every 0.2 seconds, keeps the BoxCollider enabled only while the UIWidget on the same object is
 * visible. For objects with a Draggable, it leaves the collider alone while the piece is picked.
 * The UIWidget and BoxCollider are required on the same object.
 */
using UnityEngine;
using System.Collections;

public class BoxColliderHider : MonoBehaviour {

	private GameObject cachedGameObject;
	private UIWidget 	cachedWidjet;
	private BoxCollider cachedCollider;
	private Draggable 	draggable;
	private UIScrollView scroll;
    private UIGrid grid;

	private void Awake() {
		cachedGameObject 	= this.gameObject;
		cachedWidjet 		= cachedGameObject.GetComponent<UIWidget>();
		cachedCollider 		= cachedGameObject.GetComponent<BoxCollider>();

		draggable 			= GetComponent<Draggable>();
	}

	private void Start ()
	{
		StartCoroutine(UpdateColliderCoroutine());
	}
	
	private IEnumerator UpdateColliderCoroutine() {
		// Whether a Draggable is present is checked once, so adding one later has no effect on
		// this loop.
		if (draggable) {

			while (true) {
				yield return new WaitForSeconds(0.2f);
				UpdatePieceCollider();
			}
			
		} else {

			while (true) {
				yield return new WaitForSeconds(0.2f);
				UpdateCollider();
			}
		}
    }
	
	private void UpdatePieceCollider() {
		if (draggable.IsPicked()) {
			return;
		}
		UpdateCollider();
	}
	
	private void UpdateCollider() {
		// The collider is written only when its state differs from the widget's visibility.
		if (cachedCollider.enabled != cachedWidjet.isVisible) {
			cachedCollider.enabled = cachedWidjet.isVisible;
		}
	}

	private void OnDestroy () {
		StopAllCoroutines();
	}

}
