/*
 * A pop-up screen: its yes button replaces it with the coin shop, and its no button, its overlay
 * and the back action close it. Click handlers are attached when it appears and removed when it
 * starts to disappear, so they respond only while it is the visible screen.
 */
using Engine.UI;
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using PuzzleGame.Game;

namespace PuzzleGame.Game.UI
{
    public class NoMoneyViewController : ViewControllerBase
    {
        NoMoneyView noMoneyView;
        public NoMoneyViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            // Instantiates the prefab under the UI root and keeps its NoMoneyView to reach the
            // buttons.
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.NO_MONEY_VIEW));


            noMoneyView = viewObject.GetComponent<NoMoneyView>();
        }

        public void LocalTextureLoaded(List<UITexture> victims)
        {
        }

        #region implemented abstract members of ViewControllerBase
        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }
        #endregion


        #region public methods
        public override void viewWillAppear()
        {
            base.viewWillAppear();

            UIEventListener.Get(noMoneyView.btnYes).onClick = onBtnYesClick;
            UIEventListener.Get(noMoneyView.btnNo).onClick = onBtnNoClick;
            UIEventListener.Get(noMoneyView.overlay).onClick = onBtnNoClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();

            UIEventListener.Get(noMoneyView.btnYes).onClick = null;
            UIEventListener.Get(noMoneyView.btnNo).onClick = null;
            UIEventListener.Get(noMoneyView.overlay).onClick = null;
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Pops this pop-up first, so the shop is pushed onto the screen beneath it and not on top
        /// of the dialog.
        /// </summary>
        void onBtnYesClick(GameObject sender) 
        {
            navigationController.popViewController();
            navigationController.pushViewController(new CoinShopViewController(NGUIUIManager.GetUIRoot()));
        }

        void onBtnNoClick(GameObject sender)
        {
            navigationController.popViewController();
        }
        #endregion

    }

    /// <summary>
    /// Holds the prefab's references to the dialog's two buttons and its background overlay.
    /// </summary>
    public class NoMoneyView : MonoBehaviour
    {
        public GameObject btnYes;
        public GameObject btnNo;
        public GameObject overlay;
    }
}
