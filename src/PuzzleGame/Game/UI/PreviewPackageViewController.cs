/*
 * Controls the screen that previews a picture set before download. It fills the name and count
 * labels, has PreviewBuilder lay out the covers, and switches the subscribe, download and cancel
 * buttons by purchase status and download state. Download and subscribe start
 * DownloadPreviewedPackage and attach onPackageDownloaded. On completion that handler detaches,
 * reports the event, returns to the root controller, adds a loader and pushes the main menu for
 * the set's alias. Cancel stops the download, restores the buttons and marks the set not
 * downloaded.
 */
using DLC;
using Engine.UI;
using SmartLocalization;
using System;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class PreviewPackageViewController : ViewControllerBase
    {
        PreviewPackageView previewpackageView;
        
        PictureSet pictureSet;

        private const string keyBuy = "msgBuy";
        private const string keyQuantity = "keyQuantity";

        public PreviewPackageViewController(PictureSet set, UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            pictureSet = set;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PREVIEW_PACKAGE_VIEW));

            previewpackageView = viewObject.GetComponent<PreviewPackageView>();

            // Init must run before viewConstructed calls BuildPictureSet, because Init creates the
            // page dictionary.
            previewpackageView.builder.Init();
            
            // Sets the buttons before the first appearance; viewWillAppear repeats it to pick up
            // changes made while hidden.
            UpdatePackagePurchaseStatus();
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();

            previewpackageView.labelPackageName.text = pictureSet.Name.ToUpper();
            // The label is the localized quantity text, ": " and Size; for example, Size 12 gives
            // "<text>: 12".
            previewpackageView.labelPicturesCount.text = LanguageManager.Instance.GetTextValue(keyQuantity) + ": " + pictureSet.Size;

            // Handlers are assigned, not added, so appearing again replaces them instead of
            // stacking calls.
            UIEventListener.Get(previewpackageView.btnBack).onClick = OnBackBtnClick;
            UIEventListener.Get(previewpackageView.btnSubscribe).onClick = OnBtnSubscribeClick;
            UIEventListener.Get(previewpackageView.btnDownload).onClick = OnBtnDownloadClick;
            UIEventListener.Get(previewpackageView.btnCancel).onClick = OnBtnCancelClick;
            UIEventListener.Get(previewpackageView.btnSettings).onClick = OnSettingsBtnClick;

            UpdatePackagePurchaseStatus();
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(previewpackageView.btnBack).onClick = null;
            UIEventListener.Get(previewpackageView.btnSubscribe).onClick = null;
            UIEventListener.Get(previewpackageView.btnDownload).onClick = null;
            UIEventListener.Get(previewpackageView.btnCancel).onClick = null;
            UIEventListener.Get(previewpackageView.btnSettings).onClick = null;
        }

        public override void viewConstructed()
        {
            base.viewConstructed();

            previewpackageView.builder.BuildPictureSet(pictureSet);
        }

        private void OnSettingsBtnClick(GameObject sender)
        {
            // Ignored while a download runs, as is back; cancel is the control that ends a
            // download.
            if (previewpackageView.packageDownloader.isDownloading) return;

            navigationController.pushViewControllerPopup(new SettingsViewController(NGUIUIManager.GetUIRoot()));
        }

        private void OnBackBtnClick(GameObject sender)
        {
            if (previewpackageView.packageDownloader.isDownloading) return;
            
            viewWillBackAction();
        }

        private void OnBtnSubscribeClick(GameObject sender)
        {
            // With subscriptions enabled, the purchase status is updated and saved and the
            // download starts at once. Otherwise the subscribe screen is pushed.
            if (OpenIABStore.Instance.IsSubscribeEnable())
            {
                pictureSet.UpdatePurchaseStatus(false);
                UpdatePackagePurchaseStatus();

                DLC.ContentLoader.Save();

                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    if (previewpackageView.packageDownloader.isDownloading)
                    {
                        return;
                    }

                    previewpackageView.packageDownloader.OnDownloadingFinished += onPackageDownloaded;
                    previewpackageView.packageDownloader.DonwloadPackage(previewpackageView.scrollView, pictureSet.Alias);
                    // Overrides the buttons UpdatePackagePurchaseStatus just set, showing cancel
                    // in place of download.
                    previewpackageView.btnDownload.SetActive(false);
                    previewpackageView.btnCancel.SetActive(true);
                }
                else
                {
                    NavigationController.pushViewPopUp(new InfoViewController(LanguageManager.Instance.GetTextValue("msgNoInternet"), NGUIUIManager.GetUIRoot()));
                }
            }
            else
            {
                navigationController.pushViewController(new SubscribeViewController(NGUIUIManager.GetUIRoot()));
            }
        }

        /// <summary>
        /// Opens the coin shop when online; otherwise it pushes an info popup.
        /// </summary>
        private void OnCoinsBtnClick(GameObject sender)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                navigationController.pushViewController(new CoinShopViewController(NGUIUIManager.GetUIRoot()));
            }
            else
            {
                navigationController.pushViewControllerPopup(new InfoViewController(LanguageManager.Instance.GetTextValue("msgNoInternet"), NGUIUIManager.GetUIRoot()));
            }
        }

        /// <summary>
        /// Reports a purchase event named after the alias, then refreshes the buttons and saves
        /// content state.
        /// </summary>
        void onPackagePurchased(string id)
        {
            AdSDK.SendEvent("Buy_" + pictureSet.Alias);


            UpdatePackagePurchaseStatus();

            DLC.ContentLoader.Save();
        }
        
        private void OnBtnDownloadClick(GameObject sender)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // Returning before the subscription means onPackageDownloaded is attached at most
                // once per started download.
                if (previewpackageView.packageDownloader.isDownloading)
                {
                    return;
                }

                previewpackageView.packageDownloader.OnDownloadingFinished += onPackageDownloaded;
                previewpackageView.packageDownloader.DonwloadPackage(previewpackageView.scrollView, pictureSet.Alias);

                previewpackageView.btnDownload.SetActive(false);
                previewpackageView.btnCancel.SetActive(true);
            }
            else
            {
                NavigationController.pushViewPopUp(new InfoViewController(LanguageManager.Instance.GetTextValue("msgNoInternet"), NGUIUIManager.GetUIRoot()));
            }
        }

        private void onPackageDownloaded()
        {
            // Detaches first, so a later download from this view does not call this handler twice.
            previewpackageView.packageDownloader.OnDownloadingFinished -= onPackageDownloaded;

            AdSDK.SendEvent("Download_" + pictureSet.Alias);

            // Pops to the root before pushing the main menu, so the preview controller does not
            // stay on the stack.
            navigationController.popToRootController();
            NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, Resources.Load("Prefabs/UI/Loader") as GameObject);
            navigationController.pushViewController(new MainMenuViewController(NGUIUIManager.GetUIRoot(), pictureSet.Alias));
        }

        private void OnBtnCancelClick(GameObject sender)
        {
            // Does nothing while the tweens and fade run and no request exists yet, or after the
            // archive has finished.
            if (previewpackageView.packageDownloader.isAnimated || previewpackageView.packageDownloader.downloaded) return;

            previewpackageView.packageDownloader.StopDownloading();
            previewpackageView.packageDownloader.OnDownloadingFinished -= onPackageDownloaded;
            previewpackageView.btnDownload.SetActive(true);
            previewpackageView.btnCancel.SetActive(false);
            // The builder returns early when the same alias is still built, so the existing items
            // remain.
            pictureSet.Status = PictureSetStatus.NOT_DOWNLOADED;
            previewpackageView.builder.BuildPictureSet(pictureSet);
        }

        public void UpdatePackagePurchaseStatus()
        {
            // && binds tighter than ||, so subscribe shows when the set is paid and purchasable,
            // or when subscriptions are disabled. Example: a paid set that cannot be purchased,
            // with subscriptions enabled, gives false || false, so download shows.
            if (pictureSet.IsPaid && pictureSet.CouldBePurchased || !OpenIABStore.Instance.IsSubscribeEnable())
            {
                previewpackageView.btnSubscribe.SetActive(true);
                previewpackageView.arrow.SetActive(true);
                previewpackageView.btnDownload.SetActive(false);
            }
            else
            {
                previewpackageView.btnSubscribe.SetActive(false);
                previewpackageView.arrow.SetActive(false);
                previewpackageView.btnDownload.SetActive(true);
            }
        }
    }
}
