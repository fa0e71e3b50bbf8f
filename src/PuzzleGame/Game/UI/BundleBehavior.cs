/*
 * Drives one store tile for a DLC picture set, and SetPackageInfo is its entry point. That call
 * caches the set and its alias, fills the name label, requests the cover texture, refreshes the
 * price and icon state and hooks the tile's click. Later updates (PictureSetInfoUpdated,
 * UpdateCost) compare incoming sets with the cached alias, so a tile ignores events for other
 * packages. A click either opens an already available package in the main menu or pushes a preview
 * screen for it.
 */
using System.Collections.Generic;
using UnityEngine;
using PuzzleGame.Game.UI;
using PuzzleGame;
using Engine.UI;   

namespace PuzzleGame.Game.UI
{
    public class BundleBehavior : MonoBehaviour, IHaveTexture
    {
        private string _name = string.Empty;
        
        private string _alias;

        private UIScrollView scroll;

        private UIGrid grid;

        [SerializeField]
        private UILabel text;
        [SerializeField]
        private UITexture packageCoverImage;
        public UILabel labelCost;
        public UISprite packageIconDownloaded;
        public UISprite packageIconFree;

        public UISprite packageIconPaid;

    private string _texturePath;

    public bool isPackageAvailable { get { return true; } }

    public string getTexturePath()
    {
        return _texturePath;
    }

    public string PackageName
    {
        get { return _name; }
        // Setting the name also writes it to the serialized label, so text must be wired in the
        // inspector before SetPackageInfo runs.
        set
        {
            _name = value;
            text.text = _name;
        }
    }

    void Awake()
    {
        scroll = GetComponentInChildren<UIScrollView>();
        grid = GetComponentInChildren<UIGrid>();
    }

    private DLC.StoreCoverRibbon _ribbon;
        [HideInInspector]
        public bool isPackageMyimages;

        private DLC.PictureSet set;

        public void SetPackageInfo( DLC.PictureSet set  )
        {
        this.set = set;
        gameObject.name = "Package " + set.Alias;

        _alias =set.Alias;
        PackageName = set.Name;
        _texturePath = set.CoverPath;
        // Cover and cost are refreshed only after _texturePath and _alias are stored, because both
        // methods read those fields rather than the set argument.
        UpdateCoverSprite();
        UpdateSelfCost();

        SetPackageStatus(set.Alias, set.Status);
        setPackageIcon();
        UIEventListener.Get(gameObject).onClick = OnStorePackageClick;
    }
    /// <summary>
    /// Exactly one badge stays active: downloaded when the set is available, paid when it is not
    /// available but paid, free otherwise.
    /// </summary>
    private void setPackageIcon()
    {
        if (set.isAvailable)
        {
            packageIconDownloaded.gameObject.SetActive(true);
            packageIconFree.gameObject.SetActive(false);
            packageIconPaid.gameObject.SetActive(false);
        }
        else
        if(set.IsPaid)
        {
            packageIconDownloaded.gameObject.SetActive(false);
            packageIconFree.gameObject.SetActive(false);
            packageIconPaid.gameObject.SetActive(true);
        }
        else
        {
            packageIconDownloaded.gameObject.SetActive(false);
            packageIconFree.gameObject.SetActive(true);
            packageIconPaid.gameObject.SetActive(false);
        }
        }    
    /// <summary>
    /// An available set becomes DLC.Content.DownloadedPackage, the stack is popped to its root, a
    /// Loader prefab is added under the UI root and the main menu is pushed. Any other set opens
    /// its preview screen instead.
    /// </summary>
    private void OnStorePackageClick(GameObject sender)
    {
        if (set.isAvailable)
        {
            DLC.Content.DownloadedPackage = set;
            NavigationController.PopToRootController();
            NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, Resources.Load("Prefabs/UI/Loader") as GameObject);
            NavigationController.pushView(new MainMenuViewController(NGUIUIManager.GetUIRoot()));
        }
        else
            NavigationController.pushView(new PreviewPackageViewController(set, NGUIUIManager.GetUIRoot()));
    }

    public void PictureSetInfoUpdated(DLC.PictureSet set)
    {
        // Only the tile whose alias matches refreshes its name and price.
        if (set.Alias == _alias)
        {
            PackageName = set.Name;
            UpdateSelfCost();
        }
    }

    public void UpdateCoverSprite()
    {
        UpdateCoverSprite(_texturePath);
    }

    public void UpdateCoverSprite(string texturePath)
    {
        // Skipped for tiles flagged isPackageMyimages and when the path is null or empty.
        // Otherwise the request goes to LocalTextureLoader with this tile and its cover widget.
        if (!isPackageMyimages && !string.IsNullOrEmpty(texturePath))
        {
            LocalTextureLoader.RequestTexture(this, texturePath, packageCoverImage);
        }
    }

    public void LocalTextureLoaded(List<UITexture> victims)
    {
    }

    public void SetCoverImageTexture(Texture2D myImagesSprite, string borderSprite)
        {
            packageCoverImage.mainTexture = myImagesSprite;
        }

        public void ArchiveProcessed(DLC.ContentLoaderEvent newEvent)
        {
            SetPackageStatus(newEvent.Alias, newEvent.Status);
        }

        public void SetPackageStatus(string code, DLC.PictureSetStatus status)
        {
            var set = DLC.Content.GetPictureSet(code);
        }


        public void StartArchiveDownload(string code)
        {
            var set = DLC.Content.GetPictureSet(code);
        }

        public void UpdateSelfCost()
        {
            // Looks the set up again by alias rather than using the cached one. The price block
            // (the label's parent) is shown only for a set that exists, can be bought and is not
            // yet available.
            var set = DLC.Content.GetPictureSet(_alias);
            if (set != null && set.CouldBePurchased && !set.isAvailable)
            {
                labelCost.cachedTransform.parent.gameObject.SetActive(true);
                UpdateCost(set.ProductID);
            }
            else
            {
                labelCost.cachedTransform.parent.gameObject.SetActive(false);
            }
        }

        public void UpdatePackageStatus(DLC.PictureSet set)
        {
        }

        public void UpdateCost(string productID)
        {
            var set = DLC.Content.GetPictureSetByProductID(productID);
            UpdateCostBySet(set);
        }

        private void UpdateCostBySet(DLC.PictureSet set)
        {
            // Writes the price only when the product maps to this tile's alias and is purchasable;
            // otherwise the label keeps its previous text.
            if (set != null)
                if (set.Alias == _alias)
                    if (set.CouldBePurchased)
                    {
                        labelCost.text = set.Cost;
                    }
        }
        void OnDestroy()
        {
            // Detaches the click handler so the listener stops calling into this tile.
            UIEventListener.Get(gameObject).onClick = null;


        }
    }
}
