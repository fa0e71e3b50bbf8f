/*
 * Every 0.2 seconds it sets the BoxCollider's enabled flag to match the widget's visibility. The
 * UpdateVisibility hook runs only when that flag actually changes. If the object has a Draggable,
 * checks are skipped while the piece is picked.
 */
using UnityEngine;
using System.Collections;

public class CustomBoxColliderHider : MonoBehaviour {
    private GameObject cachedGameObject;
    private UIWidget cachedWidjet;
    private BoxCollider cachedCollider;

  private Draggable draggable;
  private UIScrollView scroll;
  private UIGrid grid;

  public CustomBoxColliderHider() {}

  private void Awake() {
    cachedGameObject = base.gameObject;
    cachedWidjet = cachedGameObject.GetComponent<UIWidget>();
    cachedCollider = cachedGameObject.GetComponent<BoxCollider>();
    draggable = GetComponent<Draggable>();
  }

  private void Start() {
      StartCoroutine(UpdateColliderCoroutine());
  }

  private IEnumerator UpdateColliderCoroutine() {
      // The loop is chosen once at Start, so a Draggable added later is not taken into account.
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
      if (cachedCollider.enabled != cachedWidjet.isVisible) {
          cachedCollider.enabled = cachedWidjet.isVisible;
          UpdateVisibility(cachedWidjet.isVisible);
      }
  }

  /// <summary>
  /// Empty by default; subclasses override it to react to visibility changes.
  /// </summary>
  protected virtual void UpdateVisibility(bool isVisible) {}
  
  private void OnDestroy() {
      StopAllCoroutines();
  }
}
