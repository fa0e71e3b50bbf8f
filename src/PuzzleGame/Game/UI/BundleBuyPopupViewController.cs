/*
 * Popup that offers a bundle for real money or for coins. The constructor instantiates the popup
 * prefab and fills in its text, title, coin cost and cover. The three public actions let the
 * caller react to each choice. Buttons are bound in viewWillAppear and unbound in
 * viewWillDisAppear, so the handlers fire only while the popup is showing.
 */
using UnityEngine;
using Engine.UI;
using DLC;

namespace PuzzleGame.Game.UI
{
    public class BundleBuyPopupViewController : ViewControllerBase, IHaveTexture
    {
        public System.Action OnRealClick;
        public System.Action OnCoinClick;
        public System.Action OnCloseClick;

        public BundleBuyPopupViewController(StoreBundle item, string coverpath, UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.BNDLE_BUY_POPUP_VIEW));
            string msgBuyBundle = SmartLocalization.LanguageManager.Instance.GetTextValue("msgBuyBundle");

            // Appends each picture-set name followed by a comma and space, then trims the final ",
            // " and adds a full stop. For items A and B, the result is the localized text followed
            // by "A, B.".
            foreach (var tradingItem in item.TradingItems)
            {
                msgBuyBundle += tradingItem.SinglePictureSet.Name + ", ";
            }
            msgBuyBundle = msgBuyBundle.Remove(msgBuyBundle.Length - 2);
            msgBuyBundle += ".";
            bundleBuyView = viewObject.GetComponent<BundleBuyView>();
            bundleBuyView.labelText.text = msgBuyBundle;
            bundleBuyView.labelTitle.text = item.TradingItem.Name;
            bundleBuyView.labelCostCoins.text = item.TradingItem.Cost.ToString();
            // The controller itself is the texture owner passed to the loader; its
            // LocalTextureLoaded callback does nothing.
            LocalTextureLoader.RequestTexture(this, coverpath, bundleBuyView.cover);
        }

        public void LocalTextureLoaded(System.Collections.Generic.List<UITexture> victims)
        {
        }

        BundleBuyView bundleBuyView;

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(bundleBuyView.btnBuyReal).onClick = onBtnRealClick;
            UIEventListener.Get(bundleBuyView.btnBuyCoins).onClick = onBtnCoinClick;
            // Tapping No and tapping the overlay both go to OnCloseClick.
            UIEventListener.Get(bundleBuyView.btnNo).onClick = onBtnCloseClick;
            UIEventListener.Get(bundleBuyView.overlay).onClick = onBtnCloseClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(bundleBuyView.btnBuyReal).onClick = null;
            UIEventListener.Get(bundleBuyView.btnBuyCoins).onClick = null;
            UIEventListener.Get(bundleBuyView.btnNo).onClick = null;
            UIEventListener.Get(bundleBuyView.overlay).onClick = null;
        }

        private void onBtnRealClick(GameObject sender)
        {
            // Each action is optional; if one is not assigned, its click does nothing.
            if (OnRealClick != null)
            {
                OnRealClick();
            }
        }

        private void onBtnCoinClick(GameObject sender)
        {
            if (OnCoinClick != null)
            {
                OnCoinClick();
            }
        }

        private void onBtnCloseClick(GameObject sender)
        {
            if (OnCloseClick != null)
            {
                OnCloseClick();
            }
        }
    }
}
