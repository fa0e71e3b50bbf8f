/*
 * The store tile at the end of the packages grid. Clicking it shows a loader and pushes the store
 * screen when the device has some network reachability; otherwise it shows a localized no-internet
 * pop-up. Dispose detaches the click handler.
 */
using UnityEngine;
using PuzzleGame.Game;

namespace PuzzleGame.Game.UI 
{
	public class StorePackageItem : MonoBehaviour 
	{
		void Awake() {
			UIEventListener.Get(gameObject).onClick = OnStorePackageClick;
		}

		void OnStorePackageClick(GameObject sender) {
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, Resources.Load("Prefabs/UI/Loader") as GameObject);
				Engine.UI.NavigationController.pushView(new StoreViewController(NGUIUIManager.GetUIRoot()));
			} else {
				Engine.UI.NavigationController.pushViewPopUp(new InfoViewController(SmartLocalization.LanguageManager.Instance.GetTextValue("msgNoInternet"),NGUIUIManager.GetUIRoot()));
			}	
		}

        public void Dispose()
        {
            UIEventListener.Get(gameObject).onClick = null;
        }
	}
}
