/*
 * Shows the player's own images as a paged grid, with buttons to add a picture from the camera or
 * gallery, open settings or go back. The constructor creates the view, asks MyImagesGallery to
 * create its package, and hides the help when the gallery is not empty. viewConstructed then
 * builds one PageItem per picture of Content.MyImages, plus a store page at the end. Each build
 * clears the grid first. The static Instance points at the most recently constructed controller.
 */
using DLC;
using Engine.UI;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class OwnPuzzleViewController : ViewControllerBase
    {
        /// <summary>
        /// Set by each constructor call and not cleared here, so it refers to the latest controller
        /// even after that controller's view is gone.
        /// </summary>
        public static OwnPuzzleViewController Instance = null;

        private OwnPuzzleView ownPuzzleView;
        private PictureSet currentSet;
        private PageItem morePackages;

        public OwnPuzzleViewController(UIRoot uiRoot)
        {
            Instance = this;

            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.OWN_PUZZLE_VIEW));

            MyImagesGallery.CreateMyImagesPackage();

            ownPuzzleView = viewObject.GetComponent<OwnPuzzleView>();
            
            if(MyImagesGallery.length != 0)
            {
                ownPuzzleView.help.SetActive(false);
            }
        }

        /// <summary>
        /// Throws when nothing has been built yet, since currentSet is then null.
        /// </summary>
        public string CurrentBuildedSet
        {
            get { return currentSet.Alias; }
        }

        private bool IsAnyPageBuilded
        {
            get { return currentSet != null; }
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();

            UIEventListener.Get(ownPuzzleView.btnBack).onClick = OnBackClick;
            UIEventListener.Get(ownPuzzleView.btnSettings).onClick = OnSetingsClick;
            UIEventListener.Get(ownPuzzleView.btnCreatePhoto).onClick = OnPhotoCreate;
            UIEventListener.Get(ownPuzzleView.btnCreateGallery).onClick = OnGalleryCreate;
        }

        public override void viewDidDisAppear()
        {
            base.viewDidDisAppear();
        }

        public override void viewConstructed()
        {
            base.viewConstructed();
            
            // Builds only when the my-images set exists; otherwise the grid stays empty.
            if (Content.MyImages != null)
            {
                BuildPictureSet(Content.MyImages);
            }
        }

        public void BuildPictureSet(PictureSet pictureSet)
        {
            // Removes the items of an earlier build first, so pages are not duplicated.
            if (IsAnyPageBuilded)
            {
                ClearBuilder();
            }

            currentSet = pictureSet;

            foreach (Picture picture in pictureSet.Pictures)
            {
                GameObject pageItemFasade = NGUITools.AddChild(ownPuzzleView.pageHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PAGE_ITEM));
                PageItem pageItem = pageItemFasade.GetComponent<PageItem>();
                pageItem.Init(pictureSet, picture);
            }

            // With an empty gallery, the help is left as it was and no store page is added.
            if (MyImagesGallery.length != 0)
            {
                ownPuzzleView.help.SetActive(false);
                morePackages = NGUITools.AddChild(ownPuzzleView.pageHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TO_STORE_PAGE)).GetComponent<PageItem>();
            }

            // Lays out the new children and recentres; the holder must contain a UICenterOnChild
            // or this throws.
            ownPuzzleView.pageHolder.Reposition();
            ownPuzzleView.pageHolder.GetComponentInChildren<UICenterOnChild>().Recenter();
        }

        /// <summary>
        /// Same steps as BuildPictureSet but reuses currentSet, which ClearBuilder keeps. It
        /// therefore needs an earlier build.
        /// </summary>
        public void ReBuildPictureSet()
        {
            if (IsAnyPageBuilded)
            {
                ClearBuilder();
            }

            foreach (Picture picture in currentSet.Pictures)
            {
                GameObject pageItemFasade = NGUITools.AddChild(ownPuzzleView.pageHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PAGE_ITEM));
                PageItem pageItem = pageItemFasade.GetComponent<PageItem>();
                pageItem.Init(currentSet, picture);
            }

            if (MyImagesGallery.length != 0)
            {
                ownPuzzleView.help.SetActive(false);
                morePackages = NGUITools.AddChild(ownPuzzleView.pageHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TO_STORE_PAGE)).GetComponent<PageItem>();
            }

            ownPuzzleView.pageHolder.Reposition();
            ownPuzzleView.pageHolder.GetComponentInChildren<UICenterOnChild>().Recenter();
        }

        /// <summary>
        /// Disposes and destroys the store page first, swallowing any failure such as there being
        /// no store page. Then it removes the remaining items.
        /// </summary>
        public void ClearBuilder()
        {
            try
            {
                ToStorePage toStorePage = ownPuzzleView.pageHolder.transform.GetComponentInChildren<ToStorePage>();
                toStorePage.Dispose();
                NGUITools.Destroy(toStorePage.gameObject);
            }
            catch {  }

            clearBuilder();
        }

        private void clearBuilder()
        {
            // Always takes child 0, so each pass must remove that child from the holder for the
            // loop to end.
            while (ownPuzzleView.pageHolder.transform.childCount > 0)
            {
                PageItem pageItem = ownPuzzleView.pageHolder.transform.GetChild(0).GetComponent<PageItem>();
                pageItem.Dispose();
                NGUITools.Destroy(ownPuzzleView.pageHolder.transform.GetChild(0));
                pageItem = null;
            }
        }

        private void OnPhotoCreate(GameObject sender)
        {
            // Both create buttons pass the view's game object to MyImagesGallery.
            MyImagesGallery.Instance.OnOpenCameraButton(ownPuzzleView.gameObject);            
        }

        private void OnGalleryCreate(GameObject sender)
        {
            MyImagesGallery.Instance.OnOpenImageGalleryButton(ownPuzzleView.gameObject);
        }

        private void OnBackClick(GameObject sender)
        {
            viewWillBackAction();
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();

            // Clears the four handlers set in viewWillAppear, so a hidden view ignores clicks.
            UIEventListener.Get(ownPuzzleView.btnSettings).onClick = null;
            UIEventListener.Get(ownPuzzleView.btnCreateGallery).onClick = null;
            UIEventListener.Get(ownPuzzleView.btnCreatePhoto).onClick = null;
            UIEventListener.Get(ownPuzzleView.btnBack).onClick = null;
        }
        
        private void OnOverlayClick(GameObject sender)
        {
            viewWillBackAction();
        }

        private void OnSetingsClick(GameObject sender)
        {
            // Settings opens as a popup over this view rather than replacing it.
            navigationController.pushViewControllerPopup(new SettingsViewController(NGUIUIManager.GetUIRoot()));
        }
    }

}
