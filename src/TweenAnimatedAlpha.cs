/*
 * Tweens the alpha of the object's AnimatedAlpha from one value to another. AnimatedAlpha puts its
 * alpha on the widget or panel every frame, so a tween of the widget's own alpha would be undone.
 */
using UnityEngine;

[RequireComponent(typeof(AnimatedAlpha))]
public class TweenAnimatedAlpha : UITweener
{
    [Range(0f, 1f)]
    public float from = 1f;
    [Range(0f, 1f)]
    public float to = 1f;

    private AnimatedAlpha _animatedAlpha;

    public float value
    {
        get { return animatedAlpha.alpha; }
        set { animatedAlpha.alpha = value; }
    }

    private AnimatedAlpha animatedAlpha
    {
        get
        {
            if (_animatedAlpha == null) _animatedAlpha = GetComponent<AnimatedAlpha>();
            return _animatedAlpha;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    /// <summary>
    /// Fades the object's AnimatedAlpha from its current alpha to the given one over the duration.
    /// </summary>
    public static TweenAnimatedAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAnimatedAlpha comp = go.GetComponent<TweenAnimatedAlpha>();
        if (comp == null) comp = go.AddComponent<TweenAnimatedAlpha>();

        comp.from = comp.value;
        comp.to = alpha;
        comp.duration = duration;
        comp.tweenFactor = 0f;
        comp.PlayForward();
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}
