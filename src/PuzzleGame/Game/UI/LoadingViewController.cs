/*
 * Shows the loading screen and starts fetching content as it appears; the empty back action
 * ignores the back key.
 */
using Engine.UI;
namespace PuzzleGame.Game.UI {
	public class LoadingViewController : ViewControllerBase {
		private LoadingView loadingView;

		public LoadingViewController(UIRoot uiRoot) {
			m_uiRoot = uiRoot;
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.LOADING_VIEW));
			loadingView = viewObject.GetComponent<LoadingView>();
		}

		public override void viewWillAppear() {
			UIEventListener.Get(loadingView.Overlay).onClick = null;
			// Content fetching starts each time this view is about to appear.
			GameManager.FetchContent();
		}

		public override void viewWillDisAppear() {
			base.viewWillDisAppear();
			UIEventListener.Get(loadingView.Overlay).onClick = null;
		}

		public override void viewWillBackAction() {
		}
	}
}
