/*
 * Confirms quitting. During a game, yes returns to the menu by loading the menu scene and
 * notifying GameManager; in any other state, yes closes the application. No and a tap on the
 * overlay pop the dialog. Click handlers are set only between viewWillAppear and
 * viewWillDisAppear.
 */
using SmartLocalization;
using Engine.UI;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class QuitViewController : ViewControllerBase
    {
        QuitView quitView;

        public QuitViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.QUIT_VIEW));

            quitView = viewObject.GetComponent<QuitView>();
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();

            UIEventListener.Get(quitView.btnYes).onClick = onBtnYesClick;
            UIEventListener.Get(quitView.btnNo).onClick = onBtnNoClick;
            UIEventListener.Get(quitView.overlay).onClick = onBtnNoClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(quitView.btnYes).onClick = null;
            UIEventListener.Get(quitView.btnNo).onClick = null;
            UIEventListener.Get(quitView.overlay).onClick = null;
        }

        private void onBtnYesClick(GameObject sender)
        {
            if (GameManager.CurrentState == GameManager.GameManagerState.GAME)
            {
                // LoadScene completes in the next frame, so TriggerMenu runs before the scene
                // switch.
                SceneManager.LoadScene("toMenu");

                GameManager.TriggerMenu();
            }
            else
            {
                Application.Quit();
            }
        }

        private void onBtnNoClick(GameObject sender)
        {
            viewWillBackAction();
        }
    }
}
