/*
 * Resizes the widget to the puzzle grid's extent, centred in its parent, by setting relative
 * anchors on all four sides. It then replays the alpha tween from its start.
 */
using UnityEngine;

public class ResizeableFieldBehaviour : MonoBehaviour {
    UIWidget _widjet;
    TweenAlpha _twinApha;

    private void Awake() {
        _widjet    = gameObject.GetComponent<UIWidget>();
        _twinApha = GetComponent<TweenAlpha>();
    }

    public void ResizeField(Vector3[] corners) {
        // corners[0] and corners[2] are taken as the bottom-left and top-right corners of the
        // field.
        float width = corners[2].x - corners[0].x;
        float height = corners[2].y - corners[0].y;

        Vector2[] rect = PuzzleGrid.getMinMaxRect();
        // Each side sits half the grid span away from the centre, as a fraction of the field:
        // field width 1000 and grid width 600 give x anchors 0.2 and 0.8.
        Vector2 newMin = new Vector2(0.5f - ((rect[1].x - rect[0].x) / (2 * width)), 0.5f - ((rect[1].y - rect[0].y) / (2 * height)));
        Vector2 newMax = new Vector2(0.5f + ((rect[1].x - rect[0].x) / (2 * width)), 0.5f + ((rect[1].y - rect[0].y) / (2 * height)));

        _widjet.ResetAnchors();
        _widjet.leftAnchor.target = transform.parent;
        _widjet.leftAnchor.Set(newMin.x, 0);

        _widjet.rightAnchor.target = transform.parent;
        _widjet.rightAnchor.Set(newMax.x, 0);

        _widjet.bottomAnchor.target = transform.parent;
        _widjet.bottomAnchor.Set(newMin.y, 0);

        _widjet.topAnchor.target = transform.parent;
        _widjet.topAnchor.Set(newMax.y, 0);

        _widjet.ResetAnchors();
        _widjet.UpdateAnchors();

        // Resetting the factor to 0 restarts the fade from the beginning.
        _twinApha.tweenFactor = 0f;
        _twinApha.Play();
    }
}
