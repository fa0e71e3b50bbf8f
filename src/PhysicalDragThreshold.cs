/*
 * Turns a drag threshold in centimetres into pixels using the screen DPI and sets it on the
 * EventSystem, taken from this object if none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicalDragThreshold : MonoBehaviour
{
    const float inchToCm = 2.54f;

    [SerializeField]
    EventSystem eventSystem;

    [SerializeField]
    float dragThresholdCM = 0.5f;

    void Start()
    {
        if (eventSystem == null)
        {
            eventSystem = GetComponent<EventSystem>();
        }

        SetDragThreshold();
    }

    void SetDragThreshold()
    {
        if (eventSystem != null && Screen.dpi > 0)
        {
            // 0.5 cm at 326 dpi gives 0.5 * 326 / 2.54 = 64.17, truncated to 64 pixels; when DPI
            // is reported as 0, the existing threshold is left.
            eventSystem.pixelDragThreshold = (int) (dragThresholdCM * Screen.dpi / inchToCm);
        }
    }
}
