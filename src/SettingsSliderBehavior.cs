/*
 * Mirrors a UISlider onto a UIToggle: the toggle is off at value 0 and on for any other value; the
 * slider is fetched in Awake and the handler is added in Start.
 */
using UnityEngine;

public class SettingsSliderBehavior : MonoBehaviour
{
    public UIToggle toggledSprite;
    private UISlider slider;

    private void Awake()
    {
        slider = GetComponent<UISlider>();
    }

    private void Start()
    {
        slider.onChange.Add(new EventDelegate(OnSliderChange));
    }

    private void OnSliderChange()
    {
        if (slider.value == 0)
        {
            toggledSprite.value = false;
        }
        else
        {
            toggledSprite.value = true;
        }
    }
}
