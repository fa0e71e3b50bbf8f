/*
 * A store tile for one picture set. SetPackageInfo stores the set, names the object, sets the
 * label, requests the cover and sets the status icons and click handler. The icons depend on
 * isAvailable, IsPaid, CouldBePurchased and CouldBeDownloaded, and on whether subscriptions are
 * enabled. setPackageIcon and UpdateSelfCost both write icons; setPackageIcon calls UpdateSelfCost
 * last, so its outcome is what remains. A click opens the main menu on this package when it is
 * available and subscriptions are on, and the preview screen otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using  DLC; 
using Engine.UI;

namespace PuzzleGame.Game.UI {
	public class PackageBehavior : MonoBehaviour,IHaveTexture {
		
		private string _name = string.Empty;
		/// <summary>
		/// When true, cover loading is skipped and the cover comes from SetCoverImageTexture.
		/// </summary>
		[HideInInspector]
		public bool	isPackageMyimages;
		private string _alias;
	  	/// <summary>
	  	/// scroll and grid are looked up among the children in Awake.
	  	/// </summary>
	  	private UIScrollView scroll;

		private UIGrid grid; 

		[SerializeField]
		private UILabel text;

		[SerializeField]
		private UITexture packageCoverImage;
        public UILabel labelCost;
		public UISprite packageIconDownloaded,
						packageIconFree,
						packageIconPaid,
						packageIconReady;
        
		private string _texturePath;
        private  StoreCoverRibbon _ribbon;
        
		/// <summary>
		/// Always reports true, whatever the set's state.
		/// </summary>
		public bool isPackageAvailable{ get { return true;}}

		public string getTexturePath(){
			return _texturePath;
		}
			
		/// <summary>
		/// The setter keeps the label in sync with the stored name.
		/// </summary>
		public string PackageName
		{     
			set
			{
				_name = value;
				this.text.text = _name;
			}
			get{
				return _name;
			}
		}

		void Awake()
		{
			scroll =  GetComponentInChildren<UIScrollView>();
			grid = GetComponentInChildren<UIGrid>();
		}
				 
		/// <summary>
		/// Null until SetPackageInfo runs; the icon, cost and click methods dereference it, so they
		/// need that call first.
		/// </summary>
		private PictureSet set;

		public void SetPackageInfo(PictureSet set) {
			this.set = set;
			this.gameObject.name = "Package " + set.Alias;
			_alias = set.Alias;
			PackageName = set.Name;
			_texturePath = set.CoverPath;
			UpdateCoverSprite();
			UpdateSelfCost();
			SetPackageStatus(set.Alias, set.Status);
			setPackageIcon();
			UIEventListener.Get(this.gameObject).onClick = OnStorePackageClick;
		}
		public void setPackageIcon() {

			// Available with subscription shows Downloaded, paid with subscription shows Paid, and
			// every other case shows Free.
			if ( set.isAvailable && OpenIABStore.Instance.IsSubscribeEnable()) {
				packageIconDownloaded.cachedGameObject.SetActive(true);
				packageIconFree.cachedGameObject.SetActive(false);
				packageIconPaid.cachedGameObject.SetActive(false);
			} else if(set.IsPaid && OpenIABStore.Instance.IsSubscribeEnable()){
				packageIconDownloaded.cachedGameObject.SetActive(false);
				packageIconFree.cachedGameObject.SetActive(false);
				packageIconPaid.cachedGameObject.SetActive(true);
			}
			else {
				packageIconDownloaded.cachedGameObject.SetActive(false);
				packageIconFree.cachedGameObject.SetActive(true);
				packageIconPaid.cachedGameObject.SetActive(false);
			}
			// UpdateSelfCost runs last and may overwrite the icons chosen above, including the
			// Ready icon.
			UpdateSelfCost();
		}
		/// <summary>
		/// Available with subscription: records the set as the downloaded package, pops to root,
		/// adds a loader and opens the main menu on this alias; otherwise the preview screen opens.
		/// </summary>
		private void OnStorePackageClick(GameObject sender) {
			if(set.isAvailable && OpenIABStore.Instance.IsSubscribeEnable()){
				Content.DownloadedPackage = set; 
				NavigationController.PopToRootController ();
				NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, Resources.Load("Prefabs/UI/Loader") as GameObject);
				NavigationController.pushView (new MainMenuViewController (NGUIUIManager.GetUIRoot(), set.Alias));
			}
			else
				NavigationController.pushView (new PreviewPackageViewController (set,NGUIUIManager.GetUIRoot ()));
		}

		public void PictureSetInfoUpdated(PictureSet set)
		{
			// Updates for other aliases are ignored.
			if (set.Alias == _alias)
			{
				PackageName = set.Name;
				UpdateSelfCost();
			}
		}

	    #region Texture Loading
	    public void UpdateCoverSprite()
	    {
	        UpdateCoverSprite(_texturePath);
	    }

	    public void UpdateCoverSprite(string texturePath)
	    {
	        // My Images tiles and empty paths skip loading; texture requests go through
	        // LocalTextureLoader.
	        if (!isPackageMyimages && !string.IsNullOrEmpty(texturePath))
	        {
	            LocalTextureLoader.RequestTexture(this, texturePath, packageCoverImage);
	        }
	    }

	    public void LocalTextureLoaded(List<UITexture> victims)
	    {

	    }

	    #endregion
	    /// <summary>
	    /// Only the texture is applied; borderSprite is not used.
	    /// </summary>
	    public void SetCoverImageTexture(Texture2D myImagesSprite, string borderSprite)
	    {
	        packageCoverImage.mainTexture = myImagesSprite;
	    }

		public void ArchiveProcessed(ContentLoaderEvent newEvent) {
			SetPackageStatus(newEvent.Alias, newEvent.Status);	
		} 

		public void SetPackageStatus(string code, PictureSetStatus status) {
			PictureSet set = Content.GetPictureSet(code); 
		}

        public void StartArchiveDownload(string code)
	    {
            PictureSet set = Content.GetPictureSet(code);
            
        }
		/// <summary>
		/// Available with subscription shows Downloaded. Otherwise a purchasable set or disabled
		/// subscriptions show Paid if subscriptions are off and nothing if on; a downloadable set
		/// shows Ready, and any other set shows Downloaded. Finally a set that is not paid always
		/// shows Free. For example, not available, subscriptions off and not paid ends on Free.
		/// </summary>
		public void UpdateSelfCost(){
			if (set.isAvailable && OpenIABStore.Instance.IsSubscribeEnable ()) {
				packageIconFree.cachedGameObject.SetActive(false);
				packageIconPaid.cachedGameObject.SetActive(false);
				packageIconReady.cachedGameObject.SetActive(false);
				packageIconDownloaded.cachedGameObject.SetActive(true);
         }else{
				if (set.CouldBePurchased || !OpenIABStore.Instance.IsSubscribeEnable()) {
					if (!OpenIABStore.Instance.IsSubscribeEnable ()) {
						packageIconFree.cachedGameObject.SetActive(false);
						packageIconPaid.cachedGameObject.SetActive(true);
						packageIconReady.cachedGameObject.SetActive(false);
						packageIconDownloaded.cachedGameObject.SetActive(false);
					} else {
						packageIconFree.cachedGameObject.SetActive(false);
						packageIconPaid.cachedGameObject.SetActive(false);
						packageIconReady.cachedGameObject.SetActive(false);
						packageIconDownloaded.cachedGameObject.SetActive(false);
					}
				}
				else if (set.CouldBeDownloaded) {
					packageIconFree.cachedGameObject.SetActive(false);
					packageIconPaid.cachedGameObject.SetActive(false);
					packageIconReady.cachedGameObject.SetActive(true);
					packageIconDownloaded.cachedGameObject.SetActive(false);
				} else {
					packageIconFree.cachedGameObject.SetActive(false);
					packageIconPaid.cachedGameObject.SetActive(false);
					packageIconReady.cachedGameObject.SetActive(false);
					packageIconDownloaded.cachedGameObject.SetActive(true);
				}
				if (!set.IsPaid) {
					packageIconDownloaded.cachedGameObject.SetActive(false);
					packageIconFree.cachedGameObject.SetActive(true);
					packageIconPaid.cachedGameObject.SetActive(false);
					packageIconReady.cachedGameObject.SetActive(false);
				}
			}

		}



		public void UpdatePackageStatus(PictureSet set)
	    {
	    }

	    public void UpdateCost(string productID) {
	        // The lookup may return null; UpdateCostBySet checks for that.
	        PictureSet pictureSet = Content.GetPictureSetByProductID(productID);
	        UpdateCostBySet(pictureSet);

	    }
	     
		private void UpdateCostBySet(PictureSet set) {

			// The price label changes only for this tile's alias and only when the set can be
			// purchased.
			if(set!=null && set.Alias == _alias && set.CouldBePurchased) {
                labelCost.text = set.TradingItem.Cost.ToString();
			}
		}

		void OnDestroy()
		{
			UIEventListener.Get(gameObject).onClick = null;
			packageCoverImage.mainTexture = null;
			packageCoverImage.material = null;
			// Removes the UITexture component at once, after its texture and material references
			// are cleared.
			DestroyImmediate(packageCoverImage);
		}

	}
}
