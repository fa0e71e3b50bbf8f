/*
 * Confirmation dialog for restarting a game. The constructor instantiates the restart prefab under
 * the given UIRoot, viewWillAppear wires Yes, No and the overlay, and viewWillDisAppear clears
 * them again.
 */
using Engine.UI;
using UnityEngine;
namespace PuzzleGame.Game.UI
{
    public class RestartViewController : ViewControllerBase
    {
        #region Data
        private RestartView restartView;
        #endregion
        #region Constructors

        public RestartViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;

            // The prefab instance is stored in viewObject, and its RestartView component supplies
            // the three clickable objects.
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.RESTART_VIEW));

            restartView = viewObject.GetComponent<RestartView>();

        }

        #endregion
        #region Base view controller realization

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }
        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(restartView.btnYes).onClick = onBtnYesClick;
            UIEventListener.Get(restartView.btnNo).onClick = onBtnNoClick;
            // A tap on the overlay counts as No.
            UIEventListener.Get(restartView.overlay).onClick = onBtnNoClick;          
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(restartView.btnYes).onClick = null;
            UIEventListener.Get(restartView.btnNo).onClick = null;
            UIEventListener.Get(restartView.overlay).onClick = null;

        }
        #endregion

        #region Action methods

        /// <summary>
        /// Yes pops this dialog first and then asks GameManager to restart.
        /// </summary>
        private void onBtnYesClick(GameObject sender)
        {
            viewWillBackAction();
            GameManager.TriggerRestartGame();
        }
        /// <summary>
        /// No only pops the dialog; nothing else changes.
        /// </summary>
        private void onBtnNoClick(GameObject sender)
        {
            viewWillBackAction();
        }
        #endregion

    }
}
