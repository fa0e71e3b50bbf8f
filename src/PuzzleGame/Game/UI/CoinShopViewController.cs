/*
 * Coin shop screen controller. It instantiates the shop prefab under the UI root. While the shop
 * is visible, the settings button opens a settings popup and the back button pops this controller.
 * Only those two buttons are bound here.
 */
using Engine.UI;
using DLC;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class CoinShopViewController : ViewControllerBase
    {
        private string GALLERY_FOLDER;
        private string COVERS_FOLDER;
        CoinShopView coinShopView;
        private int imageIndex;

        public CoinShopViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;

            viewObject = NGUITools.AddChild(
                                 m_uiRoot.gameObject,
                                 PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COIN_SHOP_VIEW));

            coinShopView = viewObject.GetComponent<CoinShopView>();
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(coinShopView.btnSettings).onClick = OnSetingsClick;
            // Back goes through OnOverlayClick, which calls viewWillBackAction to pop this
            // controller.
            UIEventListener.Get(coinShopView.btnBack).onClick = OnOverlayClick;
        }

        public override void viewDidDisAppear()
        {
            base.viewDidDisAppear();
        }

        string localizedCost(string itemID)
        {
            return string.Empty;
        }

        public override void viewConstructed()
        {
            base.viewConstructed();
        }

        void OnPackagesBuilded()
        {
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            // Unbinding mirrors viewWillAppear, so a hidden shop does not react to clicks.
            UIEventListener.Get(coinShopView.btnSettings).onClick = null;
            UIEventListener.Get(coinShopView.btnBack).onClick = null;
        }

        private void OnOverlayClick(GameObject sender)
        {
            viewWillBackAction();
        }

        private void OnSetingsClick(GameObject sender)
        {
            // Pushes a new SettingsViewController as a popup each time.
            navigationController.pushViewControllerPopup(new SettingsViewController(NGUIUIManager.GetUIRoot()));
        }
    }
}
