/*
 * Controls the main menu. Both constructors instantiate the prefab, create the My Images package
 * and select a package: the given alias, or else the default opened package or the first regular
 * one. viewConstructed subscribes to OnPackagesBuilded before calling packageBuilder.Init, and the
 * one-shot handler then initialises pageBuilder, so pages are built only after packages.
 * viewWillAppear wires six buttons and rebuilds the packages. Shop checks reachability before
 * opening the store.
 */
using Engine.UI;
using DLC;
using System;
using System.Linq;
using PuzzleGame.Game.Timer;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class MainMenuViewController : ViewControllerBase
    {
        private MainMenuView mainMenuView;
		string GALLERY_FOLDER;
		string COVERS_FOLDER;
		int imageIndex;

        public MainMenuViewController(UIRoot uiRoot)
        {
            this.m_uiRoot = uiRoot;
            this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MAIN_MENU_VIEW));
            this.mainMenuView = viewObject.GetComponent<MainMenuView>();
			// When no default package is set, First takes the first regular package; First throws
			// if Regular is empty.
			this.mainMenuView.packageBuilder.SelectedPackage = (Content.DefaultOpenedPackage ?? Content.Regular.Values.First()).Alias;
			MyImagesGallery.CreateMyImagesPackage();
        }

		public MainMenuViewController(UIRoot uiRoot,string package)
		{
			this.m_uiRoot = uiRoot;
			this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MAIN_MENU_VIEW));
			this.mainMenuView = viewObject.GetComponent<MainMenuView>();
			MyImagesGallery.CreateMyImagesPackage();
			this.mainMenuView.packageBuilder.SelectedPackage = package;
		}
			
		public event EventHandler OnAdLoaded;

        public override void viewWillBackAction()
        {
			// Back does not leave the menu directly; it asks for confirmation in the quit popup.
			navigationController.pushViewControllerPopup(new QuitViewController(NGUIUIManager.GetUIRoot()));
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
			UIEventListener.Get(mainMenuView.btnOwnPuzzle).onClick = OnMyImageClick;
            UIEventListener.Get(mainMenuView.btnShop).onClick = OnShopClick;
			UIEventListener.Get(mainMenuView.btnSettings).onClick = OnSetingsClick;
			UIEventListener.Get(mainMenuView.btnShop1).onClick = OnShop1Click;
			UIEventListener.Get(mainMenuView.btnShop2).onClick = OnShop2Click;
			UIEventListener.Get(mainMenuView.btnShop3).onClick = OnShop3Click;

			mainMenuView.packageBuilder.RebildPackages();
        }

        public override void viewDidDisAppear()
        {
            base.viewDidDisAppear();
        }

        public override void viewConstructed()
        {
            base.viewConstructed();
            // The handler is attached before Init, so the event is caught even if Init raises it
            // immediately.
            mainMenuView.packageBuilder.OnPackagesBuilded += OnPackagesBuilded;
            mainMenuView.packageBuilder.Init();
        }

        void OnPackagesBuilded()
        {
            // One-shot handler: it detaches before building pages, so later package rebuilds do
            // not re-initialise them.
            mainMenuView.packageBuilder.OnPackagesBuilded -= OnPackagesBuilded;
            mainMenuView.pageBuilder.Init(); 
	    }
			
		private void OnMyImageClick(GameObject sender) {
			navigationController.pushViewController (new OwnPuzzleViewController (NGUIUIManager.GetUIRoot ()));
		}

        private void OnShopClick(GameObject sender) {
			// With any network available, a loader is added to the UI root and then the store is
			// pushed; offline, a localized message popup is shown instead.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, Resources.Load("Prefabs/UI/Loader") as GameObject);
                navigationController.pushViewController(new StoreViewController(NGUIUIManager.GetUIRoot()));
			}
			else {
				navigationController.pushViewControllerPopup(new InfoViewController(SmartLocalization.LanguageManager.Instance.GetTextValue("msgNoInternet"), NGUIUIManager.GetUIRoot()));
			}
        }
        /// <summary>
        /// Only these three handlers are cleared; the subscription buttons keep theirs until
        /// viewWillAppear reassigns them.
        /// </summary>
        public override void viewWillDisAppear() {
            base.viewWillDisAppear();
			UIEventListener.Get(mainMenuView.btnOwnPuzzle).onClick = null;
            UIEventListener.Get(mainMenuView.btnShop).onClick = null;
			UIEventListener.Get(mainMenuView.btnSettings).onClick = null;
        }
			
		private void OnOverlayClick(GameObject sender) {
			viewWillBackAction();
		}

		/// <summary>
		/// Each of the three buttons starts a purchase of its subscription product: weekly, monthly
		/// or yearly.
		/// </summary>
		private void OnShop1Click(GameObject sender) {
			OpenIABStore.Instance.StartPurchase(Store.subscription_week);
		}
		private void OnShop2Click(GameObject sender) {
			OpenIABStore.Instance.StartPurchase(Store.subscription_month);
		}
		private void OnShop3Click(GameObject sender) {
			OpenIABStore.Instance.StartPurchase(Store.subscription_year);
		}

		private void OnSetingsClick(GameObject sender)
		{
			navigationController.pushViewControllerPopup(new SettingsViewController(NGUIUIManager.GetUIRoot()));
		}
	}

}
