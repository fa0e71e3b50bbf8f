/*
 * Lets the user drag a window with the mouse. On release, the window is moved back if an inner
 * rectangle has left a parent rectangle. The grab offset is taken on press and kept for the whole
 * drag, so the window does not jump to the pointer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Перетаскиваемый объект который реализуется через позиции по X Y его и мыши
/// </summary>
public class DragPreview : MonoBehaviour
{
    public RectTransform WindowDrag;
    public Vector3 Offset;
    public RectTransform Parent;
    public RectTransform Interect;

    private bool _isVisible = true;
    // Use this for initialization
    void Awake()
    {
    }

    void OnMouseDown()
    {
        Offset = WindowDrag.position - getPointerPosition();
    }

    void OnMouseDrag()
    {
        _dragTo(getPointerPosition());
    }

    void OnMouseUp() {
        ReturnOnScreen();
    }


    public void ReturnOnScreen(){
        float x = WindowDrag.position.x, y = WindowDrag.position.y;
        var InterectCorners = new Vector3[4];
        var ParentCorners = new Vector3[4];

        Interect.GetWorldCorners(InterectCorners);
        Parent.GetWorldCorners(ParentCorners);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right. A side is
        // corrected only when the inner rectangle lies wholly beyond it, and only until the edges
        // meet. For example, an inner right edge at x=-2 with the parent's left edge at 0 moves
        // the window 2 to the right.
        if (InterectCorners[2].x < ParentCorners[0].x){
            _isVisible = false;
            x += ParentCorners[0].x - InterectCorners[2].x;
        }
        if (InterectCorners[3].y > ParentCorners[1].y){
            y -=  InterectCorners[3].y - ParentCorners[1].y;
            _isVisible = false;
        }
        if (InterectCorners[1].x > ParentCorners[2].x){
            x -= InterectCorners[1].x - ParentCorners[2].x;
            _isVisible = false;
        }
        if (InterectCorners[1].y < ParentCorners[3].y){
            y += ParentCorners[3].y - InterectCorners[1].y;
            _isVisible = false;
        }
        // The flag only records whether any side needed a move, and it is set back to true
        // afterwards.
        if (!_isVisible){
            WindowDrag.position = new Vector3( x, y, WindowDrag.position.z);
            _isVisible = true;
        }
    }

    private Vector3 getPointerPosition()
    {
        // A depth of 1 from the main camera gives the world point under the pointer.
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
    }

    private void _dragTo(Vector3 pointMouse)
    {
        WindowDrag.position = pointMouse + Offset;
    }
}
