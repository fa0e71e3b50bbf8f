/*
 * Completion screen controller. The constructor instantiates the view, fills it from GameState,
 * GameTimer and the finished picture's best time, and sends a finish event to AdSDK.
 * viewConstructed counts completions for the rate-us prompt. Once the screen appears, Home, Retry,
 * Next and the overlay lead to the menu scene, a restart popup, or straight into the next
 * available picture.
 */
using Engine.UI;
using DLC;
using PuzzleGame.Game.Timer;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class CongratulationViewController : ViewControllerBase
    {
        public static int coins = 0;

        CongratulationView congratulationView;

        const string keyBest = "keyBest";
		const string keyOn = "keyOn";
		const string keyOff = "keyOff";
        public CongratulationViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;

            viewObject = NGUITools.AddChild(
                m_uiRoot.gameObject,
                PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.CONGRATULATION_VIEW));

            congratulationView = viewObject.GetComponent<CongratulationView>();
			if (GameState.GetRotation()) {
				congratulationView.labelRotation.text = SmartLocalization.LanguageManager.Instance.GetTextValue (keyOn);
			} else {
				congratulationView.labelRotation.text = SmartLocalization.LanguageManager.Instance.GetTextValue (keyOff);
			}

			congratulationView.labelPieceCount.text = GameState.GetPiecesCount().ToString();
            // The time shown is one second less than GameTimer.currentTime; for example, 125 gives
            // the string for 124.
            congratulationView.labelCurrentTime.text = DateHelper.GetTimeStringFromSeconds(GameTimer.currentTime - 1);

            Picture picture = Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex());
            // The best time is read for the current game mode from the picture at GameState's
            // index in the active set.
            int bestTime = picture.GetBestTime(GameState.Mode);
			congratulationView.labelBestTime.text = SmartLocalization.LanguageManager.Instance.GetTextValue (keyBest) +" "+ DateHelper.GetTimeStringFromSeconds(bestTime);
            AdSDK.SendEvent("Finished_Category_" + picture.PictureSet.Alias);
            Debug.LogWarning("AdSDK VIDEO STATE: " + AdSDK.stateVideo);
            // For these two set aliases, Next is hidden and Retry and Home move horizontally to x
            // 48 and -91, keeping their heights.
            if (GameState.PictureSetAlias == "Started" || GameState.PictureSetAlias == "Completed")
            {
                congratulationView.btnNext.SetActive(false);
                congratulationView.btnRetry.transform.localPosition = new Vector2(48, congratulationView.btnRetry.transform.localPosition.y);
                congratulationView.btnHome.transform.localPosition = new Vector2(-91, congratulationView.btnHome.transform.localPosition.y);
            }
        }

        /// <summary>
        /// Maps the game mode to a coin count: modes 0 to 6 give 1, 3, 4, 5, 7, 9 and 12. Any other
        /// mode gets a random integer from 1 to 10, because the int overload of Random.Range
        /// excludes its maximum.
        /// </summary>
        private int GetCoinsCount()
        {
            int count = 0;
            switch (GameState.Mode)
            {
                case 0:
                    count = 1;
                    break;
                case 1:
                    count = 3;
                    break;
                case 2:
                    count = 4;
                    break;
                case 3:
                    count = 5;
                    break;
                case 4:
                    count = 7;
                    break;
                case 5:
                    count = 9;
                    break;
                case 6:
                    count = 12;
                    break;
                default:
                    count = Mathf.RoundToInt(Random.Range(1, 11));
                    break;
            }
            return count;
        }

        public override void viewWillBackAction()
        {
            // Overlay and Home both end here: the menu trigger fires before the toMenu scene
            // loads.
            GameManager.TriggerMenu();
            SceneManager.LoadScene("toMenu");
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(congratulationView.overlay).onClick = OnCloseClick;
            UIEventListener.Get(congratulationView.btnHome).onClick = OnHomeClick;
            UIEventListener.Get(congratulationView.btnNext).onClick = OnNextClick;
            UIEventListener.Get(congratulationView.btnRetry).onClick = OnRetryClick;
        }

        public override void viewDidDisAppear()
        {
            base.viewDidDisAppear();
            UIEventListener.Get(congratulationView.overlay).onClick = null;
            UIEventListener.Get(congratulationView.btnHome).onClick = null;
            UIEventListener.Get(congratulationView.btnNext).onClick = null;
            UIEventListener.Get(congratulationView.btnRetry).onClick = null;
        }

        public override void viewConstructed()
        {
            base.viewConstructed();

            // The counter starts at 1 and grows by one per call. At 4, 8 and 12, the rate-us popup
            // is pushed with event suffix 1, 2 or 3. At 16 it is set to 0 without incrementing,
            // and the next call stores 1, so the cycle repeats.
            int index = PlayerPrefs.GetInt("rateUsGame", 1);
            if (index % 4 == 0 && index != 0)
            {
                if (index/4 < 4)
                {
                    AdSDK.SendEvent("RATEUS_DIALOG_" + (index/4));
                    NavigationController.pushViewPopUp(new RateUsViewController(NGUIUIManager.GetUIRoot()));
                }
                else
                {
                    PlayerPrefs.SetInt("rateUsGame", 0);
                    return;
                }
            }
            PlayerPrefs.SetInt("rateUsGame", index + 1);
        }

        void OnCloseClick(GameObject sender)
        {
            viewWillBackAction();
        }

        void OnHomeClick(GameObject sender)
        {
            viewWillBackAction();
        }

        void OnRetryClick(GameObject sender)
        {
            GameTimer.ResetTimer(true);
            // Resets the timer before asking through a restart popup.
            navigationController.pushViewControllerPopup(new RestartViewController(NGUIUIManager.GetUIRoot()));
        }

        void OnNextClick(GameObject sender)
        {
            Picture prevPicture = Content.LastUsed;
            // Moves to the next available picture and wraps to the first. For example, with 5
            // available pictures and the finished one at available index 4, the next index 5 wraps
            // to 0.
            int indexInPicSet = prevPicture.PictureSet.GetPictureIndexInAvailables(prevPicture.IndexInPictureSet) + 1;
            if (indexInPicSet >= prevPicture.PictureSet.AvailableSize)
            {
                indexInPicSet = 0;
            }
            Content.LastUsed = prevPicture.PictureSet.GetAvailablePicture(indexInPicSet);
            GameState.SetIndex(indexInPicSet);
            SettingsManager.SetInt(SettingsManager.lastUsedMode, GameState.Mode);
            GameState.isStartedNewGame = true;
            GameTimer.ResetTimer(true);
            GameManager.TriggerNewGame();
            NavigationController.PopToRootController();
            NavigationController.pushView(new GameViewController(NGUIUIManager.GetUIRoot()));
        }
    }
}
