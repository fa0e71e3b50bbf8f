/*
 * Controls the update prompt. It instantiates the prompt under the UI root, wires yes, no and the
 * overlay on appearance and clears them on disappearance. No and the overlay close the prompt,
 * while yes depends on the game state.
 */
using UnityEngine;
using Engine.UI;
using PuzzleGame.Game.UI;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class UpdateViewController : ViewControllerBase
    {
        private UpdateView updateView;

        public UpdateViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.UPDATE_VIEW));
            updateView = viewObject.GetComponent<UpdateView>();
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(updateView.btnYes).onClick = onBtnYesClick;
            UIEventListener.Get(updateView.btnNo).onClick = onBtnNoClick;
            // Tapping the overlay behaves exactly like No.
            UIEventListener.Get(updateView.overlay).onClick = onBtnNoClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(updateView.btnYes).onClick = null;
            UIEventListener.Get(updateView.btnNo).onClick = null;
            UIEventListener.Get(updateView.overlay).onClick = null;
        }

        private void onBtnYesClick(GameObject sender)
        {
            // During gameplay, yes loads the "toMenu" scene and has GameManager trigger the menu.
            // In any other state it opens a market page built from this app's bundle identifier.
            if (GameManager.CurrentState == GameManager.GameManagerState.GAME)
            {
                SceneManager.LoadScene("toMenu");
                GameManager.TriggerMenu();
            }
            else
            {
                Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
            }
        }

        private void onBtnNoClick(GameObject sender)
        {
            viewWillBackAction();
        }
    }
}
