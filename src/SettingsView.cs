/*
 * Holds the settings popup's scene references for SettingsViewController, which reads the sliders
 * and labels and attaches click handlers to the button objects and the overlay.
 */
using UnityEngine;

public class SettingsView : MonoBehaviour
{
    public GameObject overlay;
    [Header("Settings")]
    public GameObject settingsHolder;
    public GameObject btnClose;
    public UILabel lableTimer;
    public GameObject btnClockOn;
    public GameObject btnClockOff;
    public GameObject btnLanguageNext;
    public GameObject btnLanguagePrev;
    public UILabel lableLang;
    public GameObject btnRateUs;
    public UISlider soundSlider;
    public UISlider musicSlider;
    public UILabel lableSticking;
    public GameObject btnStickingNext;
    public GameObject btnStickingPrev;
    public GameObject btnRestore;
}
