/*
 * Pre-game popup for one picture: it shows the cover, one toggle per pieces-count mode, a rotation
 * slider and the best time, and lets the player start, continue or restart. The constructor picks
 * the initial mode from the picture's saved status and turns rotation off when no mode is in
 * progress. viewWillAppear attaches the toggle, slider and button handlers, and viewWillDisAppear
 * removes them. OnToggleChange and OnRotationChange keep GameState.Mode, the Start/Continue button
 * look and the best time in step with the controls. OnStartGameClick writes GameState and Content,
 * then triggers a new, continued or restarted game through GameManager.
 */
using DLC;
using Engine.UI;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class StartedGameSettingsViewController : ViewControllerBase, IHaveTexture
    {
        #region Data
        /// <summary>
        /// Localization keys for the start button: keyStart for a new game, keyContinue when the
        /// selected mode can be resumed.
        /// </summary>
        const string keyStart = "btnStart";
        const string keyContinue = "btnContinue";
        private StartedGameSettingsView startedGameSettingsView;
        /// <summary>
        /// Kept in fields so that viewWillDisAppear removes the same instances that viewWillAppear
        /// added.
        /// </summary>
        private EventDelegate toggleChangeDelegate;
        private EventDelegate rotationChangeDelegate;
        private int sliderStepCount;
        private Picture picture;
        private PictureSet set;

        /// <summary>
        /// Runs the three-argument constructor first, then records an index that OnStartGameClick
        /// passes to GameState.SetIndex in place of the picture's IndexInPictureSet.
        /// </summary>
        public StartedGameSettingsViewController(PictureSet set, Picture picture, int index, UIRoot uiRoot)
            : this(set, picture, uiRoot)
        {
            indexInCompleatedOrStarted = index;
        }
        /// <summary>
        /// Set to true by StartedGameSettingsView.Start and back to false in its OnDestroy.
        /// </summary>
        public static bool IsOpen = false;
        private int indexInCompleatedOrStarted = -1;

        #endregion

        #region Constructors
        public StartedGameSettingsViewController(PictureSet set, Picture picture, UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;

            this.picture = picture;
            this.set = set;

            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STARTED_GAME_SETTINGS_VIEW));

            startedGameSettingsView = viewObject.GetComponent<StartedGameSettingsView>();

            LocalTextureLoader.RequestTexture(this, picture.CoverPath, startedGameSettingsView.pictureTexture);

            startedGameSettingsView.toggle[0].value = true;
            for (int i = 0; i < startedGameSettingsView.toggle.Length; i++)
            {
                // Each toggle's label shows its piece count, for example "x" plus
                // GameState.GetPiecesCount(2) for the third toggle.
                startedGameSettingsView.toggle[i].GetComponentInChildren<UILabel>().text = "x" + GameState.GetPiecesCount(i);
            }

            PictureSetType contentType = picture.PictureSet.SetType;
            // The best time starts as the value for mode 0; UpdatePictureBestTime replaces it when
            // a control changes.
            startedGameSettingsView.labelBestTime.text = DateHelper.GetTimeStringFromSeconds(picture.GetBestTime(0));

            // Starts from the last used mode, but the loop below overwrites it whenever any mode
            // is started or completed.
            int index = SettingsManager.GetInt(SettingsManager.lastUsedMode);

            bool startedMode = false;
            bool complitedMode = false;

            // Scans from the highest mode down and stops at the first one that is STARTED or
            // COMPLETED, so with mode 1 completed and mode 3 started the result is 3, with
            // startedMode set.
            for (int i = GameState.TotalModes - 1; i >= 0; i--)
            {
                if (picture.GetStatus(i) == PictureStatusState.STARTED)
                {
                    index = i;
                    startedMode = true;
                    break;
                }
                else if (picture.GetStatus(i) == PictureStatusState.COMPLETED)
                {
                    index = i;
                    complitedMode = true;
                    break;
                }
            }



            // The handlers are created here but attached only in viewWillAppear, so the toggle and
            // slider values set below do not run OnToggleChange or OnRotationChange.
            toggleChangeDelegate = new EventDelegate(OnToggleChange);
            rotationChangeDelegate = new EventDelegate(OnRotationChange);


            startedGameSettingsView.toggle[0].value = true;
            // Only a started mode is preselected, together with its saved rotation; for a
            // completed mode or none, toggle 0 is selected and rotation is forced off on the
            // slider and in GameState.
            if (startedMode)
            {
                startedGameSettingsView.toggle[index].value = true;
                startedGameSettingsView.rotationSlider.SetValue(picture.GetRotationState(index));
                startedGameSettingsView.rotationSlider.ReplacePicture();
            }
            else if (complitedMode)
            {
                startedGameSettingsView.toggle[0].value = true;
                startedGameSettingsView.rotationSlider.SetValue(false);
                startedGameSettingsView.rotationSlider.ReplacePicture();
                GameState.SetRotation(false);
            }
            else
            {
                startedGameSettingsView.toggle[0].value = true;
                startedGameSettingsView.rotationSlider.SetValue(false);
                startedGameSettingsView.rotationSlider.ReplacePicture();
                GameState.SetRotation(false);
            }


        }

        #endregion
        #region Base controller realization
        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }
        public override void viewWillAppear()
        {
            base.viewWillAppear();
            startedGameSettingsView.rotationSlider.slider.onChange.Add(rotationChangeDelegate);
            foreach (UIToggle toggle in startedGameSettingsView.toggle)
            {
                toggle.onChange.Add(toggleChangeDelegate);
            }

            UIEventListener.Get(startedGameSettingsView.btnStartGame).onClick = OnStartGameClick;
            UIEventListener.Get(startedGameSettingsView.btnClose).onClick = OnBackClick;
            UIEventListener.Get(startedGameSettingsView.btnSettings).onClick = OnSettingsBtnClick;

        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            foreach (UIToggle toggle in startedGameSettingsView.toggle)
            {
                toggle.onChange.Remove(toggleChangeDelegate);
            }

            startedGameSettingsView.rotationSlider.slider.onChange.Remove(rotationChangeDelegate);


            UIEventListener.Get(startedGameSettingsView.btnStartGame).onClick = null;
            UIEventListener.Get(startedGameSettingsView.btnClose).onClick = null;
            UIEventListener.Get(startedGameSettingsView.btnSettings).onClick = null;
        }

        #endregion
        #region Action methods

        private void OnBackClick(GameObject sender)
        {
            viewWillBackAction();
        }

        private void OnSettingsBtnClick(GameObject sender)
        {
            navigationController.pushViewControllerPopup(new SettingsViewController(NGUIUIManager.GetUIRoot()));
        }

        private void OnStartGameClick(GameObject sender)
        {
            // -1 falls back to the picture's own position in its set.
            if (indexInCompleatedOrStarted == -1)
                GameState.SetIndex(picture.IndexInPictureSet);
            else
                GameState.SetIndex(indexInCompleatedOrStarted);

            Content.LastUsed = picture;
            GameState.PictureSetAlias = set.Alias;

            // The chosen mode is saved so that the next popup starts from it when the picture has
            // no started or completed mode.
            SettingsManager.SetInt(SettingsManager.lastUsedMode, GameState.Mode);

            PictureStatusState state = picture.GetStatus(GameState.Mode);
            PictureSetType contentType = set.SetType;

            // Continue needs both a STARTED status for the mode and a saved rotation that matches
            // the slider; switching the slider on a started game starts it over instead. The same
            // test decides the Continue/Start look of the button.
            if (picture.GetStatus(GameState.Mode) == PictureStatusState.STARTED
                && picture.GetRotationState(GameState.Mode) == startedGameSettingsView.rotationSlider.IsSliderOn)
            {
                SceneManager.LoadScene("toGame");
                GameState.isStartedNewGame = false;
                GameManager.TriggerContinueGame(); // continue game

            }
            else if (picture.GetStatus(GameState.Mode) == PictureStatusState.COMPLETED
                && picture.GetRotationState(GameState.Mode) == startedGameSettingsView.rotationSlider.IsSliderOn)
            {
                // A completed mode with unchanged rotation only calls TriggerRestartGame; no scene
                // load is requested here.
                GameManager.TriggerRestartGame(); // restart game
            }
            else
            {
                // Every other case, including a started game whose rotation was changed, loads
                // toGame as a new game.
                SceneManager.LoadScene("toGame");
                GameState.isStartedNewGame = true;
                GameManager.TriggerNewGame(); // start game
            }

        }
        public void LocalTextureLoaded(List<UITexture> victims)
        {

        }


        private void OnToggleChange()
        {
            // Mode becomes the index of the last toggle that reads true, so if several are on, the
            // highest index wins.
            for (int i = 0; i < startedGameSettingsView.toggle.Length; i++)
            {
                if (startedGameSettingsView.toggle[i].value)
                {
                    GameState.Mode = i;
                }
            }

            if (picture.GetStatus(GameState.Mode) == PictureStatusState.STARTED
                && picture.GetRotationState(GameState.Mode) == startedGameSettingsView.rotationSlider.IsSliderOn)
            {

                // button_02 with keyContinue marks a resumable mode, and button_01 with keyStart
                // is used otherwise; both the sprite and the UIButton's normalSprite are set, so
                // the button does not switch back to its old sprite when its state changes.
                startedGameSettingsView.btnStartGame.GetComponent<UISprite>().spriteName = "button_02";
                startedGameSettingsView.btnStartGame.GetComponent<UIButton>().normalSprite = "button_02";
                startedGameSettingsView.btnStartGame.GetComponentInChildren<UILabel>().text = LanguageManager.Instance.GetTextValue(keyContinue);
            }
            else
            {
                startedGameSettingsView.btnStartGame.GetComponent<UISprite>().spriteName = "button_01";
                startedGameSettingsView.btnStartGame.GetComponent<UIButton>().normalSprite = "button_01";
                startedGameSettingsView.btnStartGame.GetComponentInChildren<UILabel>().text = LanguageManager.Instance.GetTextValue(keyStart);
            }

            UpdatePictureBestTime(GameState.Mode);

        }

        private void OnRotationChange()
        {

            // Same test as in OnToggleChange, run when only the rotation slider moves.
            if (picture.GetStatus(GameState.Mode) == PictureStatusState.STARTED
                && picture.GetRotationState(GameState.Mode) == startedGameSettingsView.rotationSlider.IsSliderOn)
            {

                startedGameSettingsView.btnStartGame.GetComponentInChildren<UILabel>().text = LanguageManager.Instance.GetTextValue(keyContinue);
                startedGameSettingsView.btnStartGame.GetComponent<UISprite>().spriteName = "button_02";
                startedGameSettingsView.btnStartGame.GetComponent<UIButton>().normalSprite = "button_02";
            }
            else
            {
                startedGameSettingsView.btnStartGame.GetComponent<UISprite>().spriteName = "button_01";
                startedGameSettingsView.btnStartGame.GetComponent<UIButton>().normalSprite = "button_01";
                startedGameSettingsView.btnStartGame.GetComponentInChildren<UILabel>().text = LanguageManager.Instance.GetTextValue(keyStart);
            }

            UpdatePictureBestTime(GameState.Mode);
        }

        private void UpdatePictureBestTime(int mode)
        {
            // [b] is NGUI bold markup; it is added only here, not to the initial text set in the
            // constructor.
            startedGameSettingsView.labelBestTime.text = "[b]" + DateHelper.GetTimeStringFromSeconds(picture.GetBestTime(mode));
        }

        #endregion
    }
}
