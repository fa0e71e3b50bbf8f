/*
 * Builds a yes/no popup from a prefab under the UI root and shows the given text. While visible,
 * it routes the yes, no and overlay clicks to OnYesClick and OnNoClick, and on disappearing it
 * unhooks the buttons and drops both callbacks. Callers should set the callbacks after
 * construction and before the view appears; back action pops it from the navigation controller.
 */
using UnityEngine;
using Engine.UI;

namespace PuzzleGame.Game.UI
{
	public class YesNoPopupViewController : ViewControllerBase
	{
        public System.Action OnYesClick;
        public System.Action OnNoClick;

        private YesNoPopupView yesNoView;

		public YesNoPopupViewController(string text, UIRoot uiRoot)
		{
			m_uiRoot = uiRoot;

            this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.YES_NO_POPUP_VIEW));
            yesNoView = viewObject.GetComponent<YesNoPopupView>();
            yesNoView.labelText.text = text;
		}

        public override void viewWillBackAction()
        {
            this.navigationController.popViewController();
        }

        public override void viewWillAppear()
		{
			base.viewWillAppear();

            UIEventListener.Get(yesNoView.btnYes).onClick = this.onBtnYesClick;
            UIEventListener.Get(yesNoView.btnNo).onClick = this.onBtnNoClick;
            // Tapping the overlay counts as No.
            UIEventListener.Get(yesNoView.overlay).onClick = this.onBtnNoClick;
        }

		public override void viewWillDisAppear()
		{
			base.viewWillDisAppear();
            UIEventListener.Get(yesNoView.btnYes).onClick = null;
            UIEventListener.Get(yesNoView.btnNo).onClick = null;
            UIEventListener.Get(yesNoView.overlay).onClick = null;

            // Both callbacks are dropped here, so they must be assigned again before the popup is
            // shown again.
            OnYesClick = null;
            OnNoClick = null;
		}

        private void onBtnYesClick(GameObject sender)
        {
            // With no callback set, a click does nothing, and the controller never closes itself.
            if (OnYesClick != null)
            {
                OnYesClick.Invoke();
            }
        }

        private void onBtnNoClick(GameObject sender)
        {
            if (OnNoClick != null)
            {
                OnNoClick.Invoke();
            }
        }
	}
}
