/*
 * Shows a message popup. The constructor instantiates the info prefab and puts the message into
 * its label. The OK button is wired only while the view is visible; both it and the back action
 * pop this controller.
 */
using Engine.UI;
using SmartLocalization;
using UnityEngine;



namespace PuzzleGame.Game.UI {
	public class InfoViewController : ViewControllerBase {
		private InfoView infoView;

		public InfoViewController(string message, UIRoot uiRoot) {
			m_uiRoot = uiRoot;
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.INFO_VIEW));
			infoView = viewObject.GetComponent<InfoView>();
			infoView.labelMessage.text = message;
		}

		public override void viewWillBackAction() {
			navigationController.popViewController();
		}

		public override void viewWillAppear() {
			base.viewWillAppear();
			UIEventListener.Get(infoView.btnOk).onClick = onBtnOkClick;
		}

		public override void viewWillDisAppear() {
			base.viewWillDisAppear();
			// Clearing the handler stops a tap during the dismissal from popping a second time.
			UIEventListener.Get(infoView.btnOk).onClick = null;
		}

		private void onBtnOkClick(GameObject sender) {
			viewWillBackAction();
		}
	}
}
