/*
 * Language picker entry: on Awake it shows a flag sprite and the culture's native name and
 * switches its toggle on when it matches NGUIUIManager.CurrentLanguage; a click loads that
 * language and records the choice there.
 */
using SmartLocalization;
using UnityEngine;
public class LanguageItem : MonoBehaviour
{
    public string spriteName;
    public string languageCultureName = "en";
    private SmartCultureInfo currentCultureInfo;
    public UISprite spriteFlag;
    private UIToggle toggle;
    private UILabel labelLanguageName;

    private void Awake()
    {
        spriteFlag.spriteName = spriteName;
        labelLanguageName = GetComponentInChildren<UILabel>();
        currentCultureInfo = LanguageManager.Instance.GetCultureInfo(languageCultureName);
        labelLanguageName.text = currentCultureInfo.nativeName;
        toggle = GetComponentInChildren<UIToggle>();
        // Only the matching entry is switched on here; the others keep whatever toggle state the
        // prefab gives them.
        if (PuzzleGame.Game.UI.NGUIUIManager.CurrentLanguage == languageCultureName)
        {
            toggle.value = true;
        }
    }

    private void OnEnable()
    {
        // The click handler is attached in OnEnable and cleared in OnDisable, so a disabled item
        // does not react to clicks.
        UIEventListener.Get(gameObject).onClick = OnLanguageItemClick;
    }

    private void OnDisable()
    {
        UIEventListener.Get(gameObject).onClick = null;
    }

    private void OnLanguageItemClick(GameObject sender)
    {
        LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.GetCultureInfo(languageCultureName));
        PuzzleGame.Game.UI.NGUIUIManager.CurrentLanguage = languageCultureName;
        toggle.value = true;
    }
}
