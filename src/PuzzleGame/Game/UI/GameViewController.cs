/*
 * Runs the in-game screen. The constructor loads the game view prefab under the UI root, hides the
 * timer label and subscribes to the puzzle-loaded and tutorial-closed events. viewConstructed sets
 * up the slide tween and then starts puzzle preparation with this controller. Each viewDidAppear
 * re-enables dragging on the field, applies the timer setting, resumes a paused timer, enables the
 * filter and hint buttons and wires the click handlers. viewWillDisAppear undoes these steps: it
 * disables dragging, pauses the timer, clears the handlers and disables the buttons.
 */
using Engine.UI;

using PuzzleGame.Game.Timer;
using DLC; 
using UnityEngine;
 

namespace PuzzleGame.Game.UI {
	public class GameViewController : ViewControllerBase {
		private GameView gameView;
		private Transform gameFieldHolder;
		/// <summary>
		/// True while the openWin tween sits in its played-forward position, so the next OpenWin
		/// call plays it in reverse.
		/// </summary>
		bool opened = false;
		/// <summary>
		/// Set to true when the settings popup is pushed and never reset here; on each appear it is
		/// broadcast as the argument of enableDragge.
		/// </summary>
		bool settingsOpened = false; 
		/// <summary>
		/// Filled in viewConstructed, where endPos is startPos moved 200 units along x.
		/// </summary>
		Vector3 startPos, endPos;

		public GameViewController(UIRoot uiRoot) {
			this.m_uiRoot = uiRoot;
			this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.GAME_VIEW));
			this.gameView = viewObject.GetComponent<GameView>();
			// The parent of the filter container; BroadcastMessage on it reaches every child of
			// the game field.
			gameFieldHolder = Puzzle.sharedInstance.containerFilter.parent;
			gameView.labelTimer.cachedGameObject.SetActive(false);

			// Both handlers unsubscribe themselves on first call, so each runs at most once;
			// viewDidDisAppear also removes them in case the events never fired.
			Puzzle.OnPuzzleLoaded += OnPuzzleLoaded;
			Puzzle.OnTutorialClosed += OnTutorialClosed;
		}

		void OnPuzzleLoaded() {
			Puzzle.OnPuzzleLoaded -= OnPuzzleLoaded;
			// The filter button is initialised only once the puzzle has loaded.
			gameView.btnFilter.Init();
		}

		void OnTutorialClosed() {
			Puzzle.OnTutorialClosed -= OnTutorialClosed;
		}

		public override void viewWillBackAction() {
			NavigationController.pushViewPopUp(new QuitViewController(NGUIUIManager.GetUIRoot()));
		}

		public override void viewDidAppear() {
			base.viewDidAppear();
            
			// DontRequireReceiver lets children without an enableDragge method ignore the
			// broadcast instead of logging an error.
			gameFieldHolder.BroadcastMessage("enableDragge", settingsOpened, SendMessageOptions.DontRequireReceiver);
			SetTimerVisibility();
			
		    // Only a paused timer is resumed; a timer in any other state is left as it is.
		    if (GameTimer.timerState == GameTimer.TIMER_STATE.PAUSED) {
		        GameTimer.ResumeTimer();
		    }

		    gameView.btnFilter.Enable();
            gameView.btnHint.Enable();
			// Handlers are assigned rather than added, so repeated appearances never stack
			// duplicate delegates.
			UIEventListener.Get(gameView.btnHome).onClick = OnHomeClick;
			UIEventListener.Get(gameView.btnSettings).onClick = OnSettingsClick;
			UIEventListener.Get(gameView.btnRestart).onClick = OnRestartClick;
			UIEventListener.Get(gameView.btnBackground).onClick = OnBackgroundClick;
			UIEventListener.Get (gameView.btnOpenWin).onClick = OpenWin;
			gameView.isViewActive = true;
        }

		/// <summary>
		/// Toggles the panel: the first click plays the tween forward and the next click plays it
		/// back.
		/// </summary>
		void OpenWin(GameObject sender) {
			if (!opened) {
				gameView.openWin.PlayForward ();
				opened = true;
			} else {
				gameView.openWin.PlayReverse ();
				opened = false;
			}
		}

		/// <summary>
		/// On first run both settings keys default to true; only is_timer_showing decides the
		/// label. For example, on a fresh install the key is missing, it is written as true, and
		/// the label is shown.
		/// </summary>
		void SetTimerVisibility() {
			if (!SettingsManager.HasKey("is_timer_showing"))
			    SettingsManager.SetBoolean("is_timer_showing", true);
			if (!SettingsManager.HasKey("is_sticking_enabled"))
			    SettingsManager.SetBoolean("is_sticking_enabled", true);
				if (SettingsManager.GetBoolean ("is_timer_showing")) {
				    gameView.labelTimer.cachedGameObject.SetActive(true);
				} else {
						gameView.labelTimer.cachedGameObject.SetActive(false); 
			    }
		}

		public override void viewWillDisAppear() {
			base.viewWillDisAppear();
            // disable moving
            gameFieldHolder.BroadcastMessage("disableDrag", SendMessageOptions.DontRequireReceiver);   
			// Pairs with the resume in viewDidAppear, so time is not counted while another view
			// covers the game.
			GameTimer.PauseTimer();
			UIEventListener.Get (gameView.btnBackground).onClick = null;
			UIEventListener.Get(gameView.btnHome).onClick = null;
			UIEventListener.Get(gameView.btnSettings).onClick = null;
			UIEventListener.Get(gameView.btnRestart).onClick = null;
			UIEventListener.Get (gameView.btnOpenWin).onClick = null;
            gameView.btnFilter.Disable();
			gameView.btnHint.Disable();
            gameView.isViewActive = false;
            
        } 

	    public override void unloadView() {
		    base.unloadView();
		    // The side banner is hidden only when the view is unloaded, not when it merely
		    // disappears.
		    AdSDK.SetSideBannerVisible(false);
	    }

        public override void viewDidDisAppear() {
            base.viewDidDisAppear();
			gameView.labelTimer.cachedGameObject.SetActive(false);
            // Unsubscribing a delegate that is no longer attached is a no-op, so this is harmless
            // after the one-shot handlers have already run.
            Puzzle.OnPuzzleLoaded -= OnPuzzleLoaded; 
			Puzzle.OnTutorialClosed -= OnTutorialClosed;
        }

		public override void viewConstructed(){
			base.viewConstructed ();
			// The tween slides the panel 200 units right over 0.25 s; a start of (-300,0,0) gives
			// an end of (-100,0,0).
			startPos = gameView.openWin.transform.localPosition;
			endPos = new Vector3 (startPos.x + 200f, startPos.y, startPos.z);
			gameView.openWin.from = startPos;
			gameView.openWin.to = endPos;
			gameView.openWin.duration = 0.25f;
            // Preparation starts only after the tween is configured and the view is constructed.
            Puzzle.sharedInstance.StartPreparePuzzle(this);
            
		}

		/// <summary>
		/// Home reuses the back action, which pushes the quit confirmation popup.
		/// </summary>
		private void OnHomeClick(GameObject sender) {
			viewWillBackAction();
		}

		private void OnSettingsClick(GameObject sender) {
			// Set before the push, so every later viewDidAppear passes true to enableDragge.
			settingsOpened = true;
			navigationController.pushViewControllerPopup(new SettingsViewController(NGUIUIManager.GetUIRoot()));
		}

        private void OnRestartClick(GameObject sender)
        {
            NavigationController.pushViewPopUp(new RestartViewController(NGUIUIManager.GetUIRoot()));
        }

	    void OnBackgroundClick(GameObject sender) {
		 
			// Only activates the backgrounds object; nothing in this controller hides it again.
			gameView.backgrounds.SetActive (true);
		}

		#region Buttons filter

		public void UpdateButtonFilterState() {
			gameView.btnFilter.UpdateButtonFilterState();
		}

		#endregion
    }
}
