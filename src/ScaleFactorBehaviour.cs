/*
 * Exposes the latest awakened instance statically and computes the screen-to-widget width ratio
 * once on first request.
 */
using UnityEngine;

public class ScaleFactorBehaviour : MonoBehaviour {
    public static ScaleFactorBehaviour instance;
    public UIWidget widjet;

    private void Awake() {
        instance = this;
    }

    /// <summary>
    /// -1 means not yet computed; screen width 1080 over widget width 720 gives 1.5, which is then
    /// kept even if the screen changes.
    /// </summary>
    private float scaleFactor = -1f;

    private float SetScaleFactor() {
        scaleFactor = (float)Screen.width / (float)widjet.width;
        return scaleFactor;
    }

    public float GetScaleFactor() {
        return scaleFactor == -1f ? SetScaleFactor() : scaleFactor;
    }
}
