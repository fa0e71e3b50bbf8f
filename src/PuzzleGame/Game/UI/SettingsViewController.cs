/*
 * Settings popup controller. The constructor instantiates the settings prefab, sets up the volume
 * sliders from MusicPlayer, creates the timer and sticking flags in SettingsManager when they are
 * missing (both on), and fills the On/Off and language labels. viewWillAppear attaches the click
 * and slider handlers, and viewWillDisAppear detaches all of them. The handlers write straight to
 * MusicPlayer, SettingsManager and LanguageManager, so each change takes effect at once with no
 * separate save step. The language buttons cycle an index into a fixed four-code list and reload
 * the localized labels after each switch.
 */
using Engine.UI;
using SmartLocalization;
using UnityEngine;
namespace PuzzleGame.Game.UI
{
    public class SettingsViewController : ViewControllerBase
    {
        private SettingsView settingsView;
        /// <summary>
        /// Index into langList for the language shown; -1 when the loaded culture's code is not in
        /// the list.
        /// </summary>
        private int currentLang;
        string[] langList = new string[] { "en", "ru", "es", "pt" };
        private SmartCultureInfo currentCultureInfo;

        public SettingsViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SETTINGS_VIEW));
            settingsView = viewObject.GetComponent<SettingsView>();
            // Both sliders get VolumeModsCount steps, so they snap to that many positions.
            settingsView.soundSlider.numberOfSteps = MusicPlayer.VolumeModsCount;
            settingsView.musicSlider.numberOfSteps = MusicPlayer.VolumeModsCount;
            settingsView.musicSlider.value = MusicPlayer.MusicVolume;
            settingsView.soundSlider.value = MusicPlayer.SoundVolume;
            // Missing keys are created as true, so on a first run both the timer and sticking show
            // as on.
            if (!SettingsManager.HasKey("is_timer_showing"))
            {
                SettingsManager.SetBoolean("is_timer_showing", true);
            }

            if (!SettingsManager.HasKey("is_sticking_enabled"))
            {
                SettingsManager.SetBoolean("is_sticking_enabled", true);
            }


            // The label text is read under keyOn or keyOff, so a true flag shows the localized
            // keyOn string.
            settingsView.lableTimer.text = LanguageManager.Instance.GetTextValue("key" + (SettingsManager.GetBoolean("is_timer_showing") ? "On" : "Off"));
            settingsView.lableSticking.text = LanguageManager.Instance.GetTextValue("key" + (SettingsManager.GetBoolean("is_sticking_enabled") ? "On" : "Off"));

            currentCultureInfo = LanguageManager.Instance.CurrentlyLoadedCulture;
            // Array.IndexOf returns -1 for any code other than en, ru, es or pt; the language
            // buttons then wrap that -1 to 3 (next) or 0 (prev).
            currentLang = System.Array.IndexOf(langList, currentCultureInfo.languageCode);
            settingsView.lableLang.text = currentCultureInfo.nativeName.ToUpper();
        }
        #region Base controller realization

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }
        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(settingsView.btnClose).onClick = OnCloseClick;
            UIEventListener.Get(settingsView.btnLanguageNext).onClick = OnLanguageClickNext;
            UIEventListener.Get(settingsView.btnLanguagePrev).onClick = OnLanguageClickPrev;
            UIEventListener.Get(settingsView.btnClockOn).onClick = OnTimerClick;
            UIEventListener.Get(settingsView.btnClockOff).onClick = OnTimerClick;
            UIEventListener.Get(settingsView.overlay).onClick = OnCloseClick;
            UIEventListener.Get(settingsView.btnRateUs).onClick = OnRateUsClick;
            UIEventListener.Get(settingsView.btnStickingNext).onClick = OnStickingClick;
            UIEventListener.Get(settingsView.btnStickingPrev).onClick = OnStickingClick;
            UIEventListener.Get(settingsView.btnRestore).onClick = OnRestoreClick;
            // A new EventDelegate is added each time the view appears; viewWillDisAppear clears
            // both lists completely, so delegates don't pile up over repeated cycles, and Clear
            // removes every delegate on these sliders, not only these two.
            settingsView.soundSlider.onChange.Add(new EventDelegate(OnSoundChange));
            settingsView.musicSlider.onChange.Add(new EventDelegate(OnMusicChange));

        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(settingsView.btnClose).onClick = null;
            UIEventListener.Get(settingsView.btnLanguageNext).onClick = null;
            UIEventListener.Get(settingsView.btnLanguagePrev).onClick = null;
            UIEventListener.Get(settingsView.btnClockOn).onClick = null;
            UIEventListener.Get(settingsView.btnClockOff).onClick = null;
            UIEventListener.Get(settingsView.overlay).onClick = null;
            UIEventListener.Get(settingsView.btnRateUs).onClick = null;
            UIEventListener.Get(settingsView.btnStickingNext).onClick = null;
            UIEventListener.Get(settingsView.btnStickingPrev).onClick = null;
            UIEventListener.Get(settingsView.btnRestore).onClick = null;

            settingsView.soundSlider.onChange.Clear();
            settingsView.musicSlider.onChange.Clear();

        }
        #endregion
        #region Action

        private void onBtnCloseClick(GameObject sender)
        {
            viewWillBackAction();
        }

        private void OnRateUsClick(GameObject sender)
        {
            int count = PlayerPrefs.GetInt("rateUsGame", 1);

            AdSDK.SendEvent("RATEUS_OPTION");
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
        }

        private void OnMusicChange()
        {
            // The volume is written first; then a value of exactly 0 turns music off and any other
            // value turns it on, so dragging up from zero re-enables music.
            MusicPlayer.MusicVolume = settingsView.musicSlider.value;
            if (settingsView.musicSlider.value == 0)
            {
                MusicPlayer.isMusicEnabled = false;
            }
            else
            {
                MusicPlayer.isMusicEnabled = true;
            }
        }
        private void OnSoundChange()
        {
            // Same rule as music: 0 disables sound, any higher value enables it.
            MusicPlayer.SoundVolume = settingsView.soundSlider.value;
            if (settingsView.soundSlider.value == 0)
            {
                MusicPlayer.isSoundEnabled = false;
            }
            else
            {
                MusicPlayer.isSoundEnabled = true;
            }
        }

        /// <summary>
        /// Next moves backward through langList and wraps 0 to 3: from currentLang 0 (en) it goes
        /// to 3 (pt), then to 2 (es).
        /// </summary>
        private void OnLanguageClickNext(GameObject sender)
        {
            if (currentLang >= 1)
            {
                currentLang -= 1;
            }
            else
            {
                currentLang = 3;
            }
            // The new culture is loaded before the labels are refreshed, so GetTextValue returns
            // text in the new language; NGUIUIManager.CurrentLanguage is set to the same code that
            // LanguageItem compares against.
            LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.GetCultureInfo(langList[currentLang]));
            NGUIUIManager.CurrentLanguage = langList[currentLang];

            // The language label is looked up under lang plus the upper-case code, for example
            // langES for es, while the constructor uses the culture's nativeName instead.
            settingsView.lableLang.text = LanguageManager.Instance.GetTextValue("lang" + langList[currentLang].ToUpper());
            settingsView.lableTimer.text = LanguageManager.Instance.GetTextValue("key" + (SettingsManager.GetBoolean("is_timer_showing") ? "On" : "Off"));
            settingsView.lableSticking.text = LanguageManager.Instance.GetTextValue("key" + (SettingsManager.GetBoolean("is_sticking_enabled") ? "On" : "Off"));
        }

        /// <summary>
        /// Prev moves forward and wraps 3 to 0: from 3 (pt) it goes to 0 (en).
        /// </summary>
        private void OnLanguageClickPrev(GameObject sender)
        {
            if (currentLang < 3)
            {
                currentLang += 1;
            }
            else
            {
                currentLang = 0;
            }

            LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.GetCultureInfo(langList[currentLang]));
            NGUIUIManager.CurrentLanguage = langList[currentLang];

            settingsView.lableLang.text = LanguageManager.Instance.GetTextValue("lang" + langList[currentLang].ToUpper());
            settingsView.lableTimer.text = LanguageManager.Instance.GetTextValue("key" + (SettingsManager.GetBoolean("is_timer_showing") ? "On" : "Off"));
            settingsView.lableSticking.text = LanguageManager.Instance.GetTextValue("key" + (SettingsManager.GetBoolean("is_sticking_enabled") ? "On" : "Off"));
        }

        private void OnCloseClick(GameObject sender)
        {
            viewWillBackAction();
        }

        private void OnRestoreClick(GameObject sender)
        {
        }

        private void OnTimerClick(GameObject sender)
        {
            // Both clock buttons run this same handler, so either one flips the stored flag, and
            // the label follows the new value.
            bool newIsTimerShowing = !SettingsManager.GetBoolean("is_timer_showing");
            SettingsManager.SetBoolean("is_timer_showing", newIsTimerShowing);
            settingsView.lableTimer.text = LanguageManager.Instance.GetTextValue("key" + (newIsTimerShowing ? "On" : "Off"));
        }
        private void OnStickingClick(GameObject sender)
        {
            // Both sticking arrows flip the flag the same way, since it has only two states.
            bool newisStick = !SettingsManager.GetBoolean("is_sticking_enabled");
            SettingsManager.SetBoolean("is_sticking_enabled", newisStick);
            settingsView.lableSticking.text = LanguageManager.Instance.GetTextValue("key" + (newisStick ? "On" : "Off"));
        }
        #endregion
    }
}
