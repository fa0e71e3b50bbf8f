/*
 * Toggles a toolbar between expanded and collapsed. It moves the holder with a position tween and
 * fades the child buttons with staggered delays. The toolbar starts expanded, and a lock blocks
 * further toggles until Unlock is called, which also restricts the puzzle scroll view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ToolbarHolderBehaviour : MonoBehaviour {
    public TweenPosition tweenPosition;
    public GameObject buttonsHolder;

    private List<TweenAnimatedAlpha> tweens;
    private float delayStep  = 0.15f;
    private bool  expanded   = true;
    private bool  locked     = false;

    private void Awake() {
        tweens = new List<TweenAnimatedAlpha>();
        tweens.AddRange(buttonsHolder.GetComponentsInChildren<TweenAnimatedAlpha>());
        tweens.OrderBy(go => go.transform.GetSiblingIndex()).ToList();
        tweens.Reverse();
    }

    public void AnimateToolbarState() {
        if (expanded) {
            Collapse();
        } else {
            Expand();
        }
    }

    private void Expand() {
        // Ignored while locked, so calls between a toggle and Unlock have no effect.
        if (locked || expanded) return;
        expanded = true;
        locked   = true;

        // Starting at factor 1 and playing in reverse moves the toolbar back from its collapsed
        // position.
        tweenPosition.tweenFactor = 1f;
        tweenPosition.PlayReverse();

        PlayTweens(AnimationOrTween.Direction.Reverse);
    }

    private void Collapse() {
        if (locked || !expanded) return;
        expanded = false;
        locked   = true;

        tweenPosition.tweenFactor = 0f;
        tweenPosition.PlayForward();

        PlayTweens(AnimationOrTween.Direction.Forward);
    }

    public void Unlock() {
        Puzzle.sharedInstance.scrollerScrollView.RestrictWithinBounds(false);
        locked = false;
    }

    /// <summary>
    /// Going forward, tween i waits i × 0.15 s: four tweens get 0, 0.15, 0.3 and 0.45. Going in
    /// reverse, the delay is (Count − i) × 0.15, so the last tween starts first at 0.15 and the
    /// first waits longest.
    /// </summary>
    private void PlayTweens(AnimationOrTween.Direction direction) {
        if (direction == AnimationOrTween.Direction.Forward) {
            for (int i = 0; i < tweens.Count; i++) {
                tweens[i].delay       = i * delayStep;
                tweens[i].tweenFactor = 0f;
                tweens[i].PlayForward();
            }
        } else {
            for (int i = tweens.Count - 1; i >= 0; i--) {
                tweens[i].delay       = (tweens.Count - i) * delayStep;
                tweens[i].tweenFactor = 1f;
                tweens[i].PlayReverse();
            }
        }
    }
}
