/*
 * Controls the subscription popup. The constructor instantiates the popup and hides the free-week
 * button once the "useFree" preference is nonzero. viewConstructed fills each price label with the
 * localized cost, and appearance wires each button to a purchase through OpenIABStore.
 * Disappearance clears those handlers, and Close pops the popup.
 */
using UnityEngine;
using Engine.UI;
using PuzzleGame.Game.UI;

namespace PuzzleGame.Game.UI
{
    public class SubscribeViewController : ViewControllerBase
    {
        private SubscribeView subscribeView;
        /// <summary>
        /// Durations in seconds: a week is 604800, a year 31536000 (365 days) and a month 2592000
        /// (30 days).
        /// </summary>
        private int weekToSeconds = 3600 * 24 * 7;
        private int yearToSeconds = 3600 * 24 * 365;
        private int mouthToSeconds = 3600 * 24 * 30;

        public SubscribeViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SUBSCRIBE_VIEW));
            subscribeView = viewObject.GetComponent<SubscribeView>();

            // GetInt returns the default 0 when the key is missing, so the free-week button stays
            // visible until the key holds a nonzero value.
            if (PlayerPrefs.GetInt("useFree", 0) != 0)
            {
                subscribeView.btnFreeWeek.SetActive(false);

            }
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(subscribeView.btnClose).onClick = OnBackClick;
            UIEventListener.Get(subscribeView.btnFreeWeek).onClick = OnFreeWeekClick;
            UIEventListener.Get(subscribeView.btnMouth).onClick = OnFreeWeekClick;
            // onClick is assigned, not combined, so this line replaces the handler set just above,
            // and btnMouth ends up calling OnMouthClick.
            UIEventListener.Get(subscribeView.btnMouth).onClick = OnMouthClick;
            UIEventListener.Get(subscribeView.btnYear).onClick = OnYearClick;
        }

        public override void viewConstructed()
        {
            base.viewConstructed();
            // Prices are read from OpenIABStore by product ID once, when the view is constructed,
            // and are not refreshed afterwards.
            subscribeView.lableCostWeek.text = localizedCost(Store.subscription_week.productID);
            subscribeView.lableCostMouth.text = localizedCost(Store.subscription_month.productID);
            subscribeView.lableCostYear.text = localizedCost(Store.subscription_year.productID);
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(subscribeView.btnFreeWeek).onClick = null;
            UIEventListener.Get(subscribeView.btnClose).onClick = null;
            UIEventListener.Get(subscribeView.btnMouth).onClick = null;
            UIEventListener.Get(subscribeView.btnMouth).onClick = null;
            UIEventListener.Get(subscribeView.btnYear).onClick = null;
        }

        private void OnBackClick(GameObject sender)
        {
            viewWillBackAction();

        }
        private void OnMouthClick(GameObject sender)
        {
            OpenIABStore.Instance.StartPurchase(Store.subscription_month);
        }
        private void OnYearClick(GameObject sender)
        {
             OpenIABStore.Instance.StartPurchase(Store.subscription_year);
        }

        private void OnFreeWeekClick(GameObject sender)
        {
            // The free-week button buys Store.subscription_week.
            OpenIABStore.Instance.StartPurchase(Store.subscription_week);
        }
        private string localizedCost(string itemID)
        {
            return OpenIABStore.Instance.getLocalizeCost(itemID);
        }
    }
}
