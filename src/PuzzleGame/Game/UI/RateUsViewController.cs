/*
 * Asks the player to rate the game. Both answers report an analytics event whose suffix comes from
 * the stored rateUsGame counter, then pop the dialog. Yes also stores 0 and opens the store page
 * for this app's bundle identifier.
 */
using SmartLocalization;
using Engine.UI;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class RateUsViewController : ViewControllerBase
    {
        RateUsView rateUsView;

        public RateUsViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.RATEUS_VIEW));

            rateUsView = viewObject.GetComponent<RateUsView>();
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();

            UIEventListener.Get(rateUsView.btnYes).onClick = onBtnYesClick;
            UIEventListener.Get(rateUsView.btnNo).onClick = onBtnNoClick;
            UIEventListener.Get(rateUsView.overlay).onClick = onBtnNoClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(rateUsView.btnYes).onClick = null;
            UIEventListener.Get(rateUsView.btnNo).onClick = null;
            UIEventListener.Get(rateUsView.overlay).onClick = null;
        }

        private void onBtnYesClick(GameObject sender)
        {
            // A missing key reads as 1. Integer division groups values by four: 1 to 4 give suffix
            // 0 and 5 to 8 give 1. A stored 0 gives (0 - 1) / 4 = 0, because C# truncates toward
            // zero.
            int state = PlayerPrefs.GetInt("rateUsGame", 1);
            AdSDK.SendEvent("RATEUS_BUTTON_YES_" + ((state - 1) / 4));
            PlayerPrefs.SetInt("rateUsGame", 0);
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
            viewWillBackAction();
        }

        private void onBtnNoClick(GameObject sender)
        {
            // Same suffix rule as yes, but the counter is left unchanged.
            int state = PlayerPrefs.GetInt("rateUsGame", 1);
            AdSDK.SendEvent("RATEUS_BUTTON_NO_" + ((state - 1) / 4));
            viewWillBackAction();
        }
    }
}
