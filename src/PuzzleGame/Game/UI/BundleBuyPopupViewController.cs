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

            foreach (var item1 in item.TradingItems)
            {
                msgBuyBundle += item1.SinglePictureSet.Name + ", ";
            }
            msgBuyBundle = msgBuyBundle.Remove(msgBuyBundle.Length - 2);
            msgBuyBundle += ".";
            yesNoView = viewObject.GetComponent<BundleBuyView>();
            yesNoView.labelText.text = msgBuyBundle;
            yesNoView.labelTitle.text = item.TradingItem.Name;
            yesNoView.labelCostCoins.text = item.TradingItem.Cost.ToString();
            LocalTextureLoader.RequestTexture(this, coverpath, yesNoView.cover);
        }

        public void LocalTextureLoaded(System.Collections.Generic.List<UITexture> victims)
        {
        }

        BundleBuyView yesNoView;

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(yesNoView.btnBuyReal).onClick = onBtnRealClick;
            UIEventListener.Get(yesNoView.btnBuyCoins).onClick = onBtnCoinClick;
            UIEventListener.Get(yesNoView.btnNo).onClick = onBtnCloseClick;
            UIEventListener.Get(yesNoView.overlay).onClick = onBtnCloseClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(yesNoView.btnBuyReal).onClick = null;
            UIEventListener.Get(yesNoView.btnBuyCoins).onClick = null;
            UIEventListener.Get(yesNoView.btnNo).onClick = null;
            UIEventListener.Get(yesNoView.overlay).onClick = null;
        }

        private void onBtnRealClick(GameObject sender)
        {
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
