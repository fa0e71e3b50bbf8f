/*
 * Drags the scroll view only on mostly horizontal motion and locks the shared axis to Horizontal,
 * so vertical draggers ignore the gesture until release.
 */
using UnityEngine;

public class UIDragScrollViewHorizontal : UIDragScrollViewDoubledBase {
    protected override void OnDrag(Vector2 delta) {
        if (currentDragMovement == UIScrollView.Movement.Vertical) {
            return;
        }
        // Example: a delta of (6, 2) drags, while (2, 6) or equal magnitudes do not.
        if (scrollView && NGUITools.GetActive(this) && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
            scrollView.Drag();
            if (currentDragMovement == UIScrollView.Movement.Unrestricted) {
                currentDragMovement = UIScrollView.Movement.Horizontal;
            }
        }
    }
}
