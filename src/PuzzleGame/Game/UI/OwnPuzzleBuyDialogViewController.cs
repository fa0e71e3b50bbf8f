/*
 * Shows a purchase dialog for the own-puzzles category, created from its prefab under the given UI
 * root. Buy, close and overlay clicks are wired on appear and cleared on disappear. Close and
 * overlay pop the dialog, and buy shows a no-internet popup when the device is offline. The
 * purchase callback reports an analytics event and then pops the dialog too.
 */
using Engine.UI;
using SmartLocalization;
using UnityEngine;


namespace PuzzleGame.Game.UI
{
    public class OwnPuzzleBuyDialogViewController : ViewControllerBase
    {
        public System.Action OnBuyClick;
        public System.Action OnCloseClick;

        private OwnPuzzleBuyDialogView ownPuzzleBuyDialogView;

        public OwnPuzzleBuyDialogViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.OWN_PUZZLE_BUY_VIEW));
            ownPuzzleBuyDialogView = viewObject.GetComponent<OwnPuzzleBuyDialogView>();
        }

        private string localizedCost()
        {
            return string.Empty;
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            // Assigning replaces any earlier handler, so appearing again does not stack calls.
            UIEventListener.Get(ownPuzzleBuyDialogView.btnBuy).onClick = onBtnBuyClick;
            UIEventListener.Get(ownPuzzleBuyDialogView.btnClose).onClick = onBtnCloseClick;
            UIEventListener.Get(ownPuzzleBuyDialogView.overlay).onClick = onBtnCloseClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            // Clearing the handlers keeps a hidden dialog from reacting to clicks.
            UIEventListener.Get(ownPuzzleBuyDialogView.btnBuy).onClick = null;
            UIEventListener.Get(ownPuzzleBuyDialogView.btnClose).onClick = null;
            UIEventListener.Get(ownPuzzleBuyDialogView.overlay).onClick = null;
        }

        private void onBtnBuyClick(GameObject sender)
        {
            // When offline, an info popup with the localized no-internet text is pushed and the
            // method returns.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                NavigationController.pushViewPopUp(new InfoViewController(LanguageManager.Instance.GetTextValue("msgNoInternet"), NGUIUIManager.GetUIRoot()));
                return;
            }
        }

        private void onOwnPuzzlesPurchased(string id)
        {
            AdSDK.SendEvent("Buy_Category_MyImages");
            viewWillBackAction();
        }
        
        private void onBtnCloseClick(GameObject sender)
        {
            viewWillBackAction();
        }
    }
}
