/*
 * Store banner tile that implements IHaveTexture. SetPackageInfo takes a StoreBanner, names the
 * GameObject after its BannerID, fills the price label, requests the cover image through
 * LocalTextureLoader and attaches the click handler. A click looks up the matching StoreBundle and
 * pushes a BundleBuyPopupViewController, whose close event pops it again. A per-item integer in
 * P31Prefs decides whether the price or the paid marker is shown. OnDestroy drops the cover
 * texture and the click handler.
 */
using Engine.UI;
using UnityEngine;
using DLC;

namespace PuzzleGame.Game.UI
{
    public class BannerBehaviour : MonoBehaviour, IHaveTexture
    {
        private UIScrollView scroll;
        private UIGrid grid;

        [SerializeField]
        private UITexture bannerCoverImage;
        public GameObject isPaidObject;
        public UILabel cost;

        private BundleBuyPopupViewController popup;
        #region IHaveSprite impelementation

        private string _name = string.Empty;

        private string _texturePath;
        private StoreCoverRibbon _ribbon;

        [HideInInspector]
        public bool isPackageMyimages = false;

        /// <summary>
        /// Banner data from SetPackageInfo; the click handler and setPackageIcon read it, so
        /// SetPackageInfo must run before either of them.
        /// </summary>
        private StoreBanner set;

        public bool isPackageAvailable
        {
            get
            {
                return true;
            }
        }
        public string getTexturePath()
        {
            return _texturePath;
        }

        public string PackageName
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion

        private void Awake()
        {
            scroll = GetComponentInChildren<UIScrollView>();
            grid = GetComponentInChildren<UIGrid>();
        }

        public void SetPackageInfo(StoreBanner set)
        {
            this.set = set;
            gameObject.name = "Banner " + set.BannerID;
            PackageName = set.Text;
            _texturePath = set.FullImageURL;
            cost.text = set.TradingItem.Cost.ToString();

            // Runs after _texturePath is assigned, because the parameterless UpdateCoverSprite
            // reads that field.
            UpdateCoverSprite();

            setPackageIcon();

            // The click handler is attached last, once set has been filled in.
            UIEventListener.Get(gameObject).onClick = OnStorePackageClick;
        }

        private void setPackageIcon()
        {
            // A stored 0 for this item's ID shows the price holder (the cost label's parent) and
            // hides the paid marker; any other value does the reverse.
            if (Prime31.P31Prefs.getInt(set.TradingItem.ItemID) == 0)
            {
                isPaidObject.SetActive(false);
                cost.cachedTransform.parent.gameObject.SetActive(true);
            }
            else
            {
                cost.cachedTransform.parent.gameObject.SetActive(false);
                isPaidObject.SetActive(true);
            }
        }

        private void OnStorePackageClick(GameObject sender)
        {
            StoreBundle bundle;

            // The bundle is found by set.ItemID, while the price and the prefs lookup use
            // set.TradingItem.
            bundle = Content.GetBundleByTradingItemID(set.ItemID);

            popup = NavigationController.sharedInstance.pushViewControllerPopup(new BundleBuyPopupViewController(bundle, _texturePath, NGUIUIManager.GetUIRoot())) as BundleBuyPopupViewController;

            popup.OnCoinClick += () =>
            {
                string id = set.TradingItem.ProductID;
            };

            popup.OnRealClick += () =>
            {
            };

            popup.OnCloseClick += () =>
            {
                NavigationController.sharedInstance.popViewController();
            };

        }
        /// <summary>
        /// Sends a Buy_ event with the trading item's name, returns to the root controller, adds
        /// the Loader prefab under the UI root and pushes a fresh main menu; the popup, if one was
        /// opened, receives viewDidDisAppear last.
        /// </summary>
        private void onPackagePurchased(string id)
        {
            AdSDK.SendEvent("Buy_" + set.TradingItem.Name);

            NavigationController.sharedInstance.popToRootController();

            NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, Resources.Load("Prefabs/UI/Loader") as GameObject);
            NavigationController.sharedInstance.pushViewController(new MainMenuViewController(NGUIUIManager.GetUIRoot()));
         
            if (popup != null)
            {
                popup.viewDidDisAppear();
            }
        }

        public void UpdateCoverSprite()
        {
            UpdateCoverSprite(this._texturePath);
        }

        public void UpdateCoverSprite(string texturePath)
        {
            // Nothing is requested when isPackageMyimages is set or the path is null or empty, so
            // the cover keeps its current texture.
            if (!isPackageMyimages && !string.IsNullOrEmpty(texturePath))
            {
                LocalTextureLoader.RequestTexture(this, texturePath, bannerCoverImage);
            }
        }

        public void LocalTextureLoaded(System.Collections.Generic.List<UITexture> victims)
        {
        }

        public void SetCoverImageTexture(Texture2D myImagesSprite, string borderSprite)
        {
            bannerCoverImage.mainTexture = myImagesSprite;
        }

        public void ArchiveProcessed(ContentLoaderEvent newEvent)
        {
            SetPackageStatus(newEvent.Alias, newEvent.Status);
        }

        public void SetPackageStatus(string code, PictureSetStatus status)
        {
            PictureSet set = Content.GetPictureSet(code);
        }

        public void StartArchiveDownload(string code)
        {
            PictureSet set = Content.GetPictureSet(code);
        }

        private void OnDestroy()
        {
            // Material and texture are cleared so the UITexture releases its references before the
            // banner goes away; the click handler is cleared as well.
            bannerCoverImage.material = null;
            bannerCoverImage.mainTexture = null;
            UIEventListener.Get(gameObject).onClick = null;

        }
    }
}
