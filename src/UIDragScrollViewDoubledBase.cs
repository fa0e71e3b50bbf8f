/*
 * Shares one static drag axis across every direction-locked drag component and resets it to
 * Unrestricted when any press is released.
 */
using UnityEngine;

public class UIDragScrollViewDoubledBase : UIDragScrollView {
    protected static UIScrollView.Movement currentDragMovement = UIScrollView.Movement.Unrestricted;

    protected override void OnPress(bool pressed) {
        base.OnPress(pressed);
        if (!pressed) {
            currentDragMovement = UIScrollView.Movement.Unrestricted;
        }
    }
}
