/*
 * Game screen view. It holds the in-game buttons and timer label, and refreshes the label from
 * GameTimer while the view is active and the puzzle is being played.
 */
using PuzzleGame.Game.Timer;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class GameView : MonoBehaviour
    {
        public GameObject btnHome, btnSettings, btnRestart;
        public ButtonHintBehaviour btnHint;
        public GameObject btnBackground;
        public ButtonFilterBehaviour btnFilter;
        public GameObject btnOpenWin;
        public TweenPosition openWin;
        public UILabel labelTimer;
        public GameObject backgrounds;

        public bool isViewActive = false;

        private int oldTime = 0;

        public void CongratulationFinished()
        {
            // DontRequireReceiver lets the broadcast go out even if no object handles Collapse.
            AssemblePageUIManager.instance.gameObject.BroadcastMessage("Collapse", SendMessageOptions.DontRequireReceiver);
        }

        void Update()
        {
            // oldTime caches the last second shown, so the label string is rebuilt only when the
            // timer value changes, not every frame.
            if (isViewActive && oldTime != GameTimer.currentTime && Puzzle.sharedInstance.IsGamePlaying)
            {
                oldTime = GameTimer.currentTime;
                labelTimer.text = DateHelper.GetTimeStringFromSeconds(GameTimer.currentTime);
            }
        }
    }
}
