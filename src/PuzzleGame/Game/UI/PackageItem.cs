/*
 * A selectable package entry in the menu list. SetPackageInfo must come before Init, because Init
 * reads CoverPath and the icon flags from pictureSet. Init stores the click callback, wires the
 * click, loads the cover when its file exists and sets the icons. Selection is held only as the
 * active state of packageBorderSelected. Dispose clears the handlers and references and destroys
 * the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using  DLC;
using Engine.UI;
using PuzzleGame.Game.UI;

namespace PuzzleGame.Game.UI
{
    public class PackageItem : MonoBehaviour,IHaveTexture
    {
        private const int DEFAULT_HEIGHT = 200;
        private const int SELECTED_HEIGHT = 220;
        [HideInInspector]
        public bool IsPromoted;
        private string _name = string.Empty;
        private PictureSet pictureSet;
        public UIWidget packageHolder;	
		public UISprite packageBorderSelected;
		public UISprite packageBorder;
	    public UITexture packageTexture;
	    public UILabel packageText;
		public UISprite packageIconDownloaded;
		public UISprite packageIconFree;
		public UISprite packageIconPaid;
		private string _alias;

        private Action<PictureSet> onPackagesClickCallback;

        /// <summary>
        /// Reads the selection from the selected border's activeSelf instead of a separate field,
        /// so the two cannot diverge.
        /// </summary>
        public bool IsSelected
	    {
	        get
	        {
	            if (packageBorderSelected.cachedGameObject.activeSelf)
	            {
	                return true;
	            }
	            return false;
	        }																							
	        set
	        {
	            packageBorderSelected.cachedGameObject.SetActive(value);
	        }
	    }

		public string Alias { get { return _alias;} }
        public string PackageName
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                packageText.text = _name;
            }
        }

	    public string CoverPath
	    {
	        get
	        {
	            // Requires SetPackageInfo first; with pictureSet null this throws.
	            return pictureSet.CoverPath;
	        }
	    }

        public void Init(Action<PictureSet> onPackagesClickCallback)
		{
			this.onPackagesClickCallback = onPackagesClickCallback;
			UIEventListener.Get(this.gameObject).onClick = onPackageClick;
			initCover ();
			initIcon ();
		}


		public void initIcon() {
			// The Started and Completed sets first have all icons hidden, but the checks below
			// still run and may show one again.
			if(pictureSet == Content.Started || pictureSet == Content.Completed) {
				packageIconDownloaded.cachedGameObject.SetActive(false);
				packageIconFree.cachedGameObject.SetActive(false);
				packageIconPaid.cachedGameObject.SetActive(false);
		
			}
			// Not available and promoted: Downloaded if it cannot be purchased, Paid if
			// subscriptions are off, else none; then Free overrides it when not paid. Not promoted
			// shows Downloaded, and an available set shows no icon. For example, promoted,
			// purchasable, subscriptions off and paid shows Paid.
			if (!pictureSet.isAvailable) {

				if (pictureSet.IsPromoted) {
					if (!pictureSet.CouldBePurchased ) {
						packageIconDownloaded.cachedGameObject.SetActive(true);
						packageIconFree.cachedGameObject.SetActive(false);
						packageIconPaid.cachedGameObject.SetActive(false);
					}else if (!OpenIABStore.Instance.IsSubscribeEnable()) {
						packageIconDownloaded.cachedGameObject.SetActive(false);
						packageIconFree.cachedGameObject.SetActive(false);
						packageIconPaid.cachedGameObject.SetActive(true);
					}
					else {
						packageIconDownloaded.cachedGameObject.SetActive(false);
						packageIconFree.cachedGameObject.SetActive(false);
						packageIconPaid.cachedGameObject.SetActive(false);

					}
					if (!pictureSet.IsPaid) {
						packageIconDownloaded.cachedGameObject.SetActive(false);
						packageIconFree.cachedGameObject.SetActive(true);
						packageIconPaid.cachedGameObject.SetActive(false);
					}

				} else {

					packageIconDownloaded.cachedGameObject.SetActive(true);
					packageIconFree.cachedGameObject.SetActive(false);
					packageIconPaid.cachedGameObject.SetActive(false);
					return;
				}

			} else {
				packageIconDownloaded.cachedGameObject.SetActive(false);
				packageIconFree.cachedGameObject.SetActive(false);
				packageIconPaid.cachedGameObject.SetActive(false);
			}


		}

		public void UpdateCover() {
			LocalTextureLoader.RequestTexture(this, CoverPath, packageTexture);
		}

        public void SetPackageInfo(PictureSet set)
        {
            pictureSet = set;			
            this.gameObject.name = "Package " + pictureSet.Alias;
			_alias = pictureSet.Alias;
			PackageName = pictureSet.Name;
        }

		public void SetPackageBorder(string borderName) {
			packageBorder.spriteName = borderName;
		}


        private void initCover()
        {
            // The cover is requested only when the file is already on disk.
            if (System.IO.File.Exists(CoverPath))
            {
                UpdateCover();
            }
        }

		#region Overrides

		private void onPackageClick(GameObject sender)
		{
			// The started-game settings popup is popped before the callback runs.
			if(StartedGameSettingsViewController.IsOpen)
			{
				NavigationController.sharedInstance.popViewController();
			}

			if (onPackagesClickCallback != null)
			{
				onPackagesClickCallback(pictureSet);
			}
		}

        /// <summary>
        /// Clears the handler and callback, detaches the texture, destroys the texture component
        /// and the object, then drops the references.
        /// </summary>
        public void Dispose()
        {
            UIEventListener.Get(this.gameObject).onClick = null;
            onPackagesClickCallback = null;
            packageTexture.mainTexture = null;
            packageTexture.material = null;
            UnityEngine.Object.Destroy(packageTexture);
            NGUITools.Destroy(this.gameObject);
            this.packageTexture = null;
            this.packageBorder = null;
            this.pictureSet = null;
        }


		#endregion

        public void LocalTextureLoaded(List<UITexture> victims)
        {
        }
	}
}
