/*
 * Fills a scrollable grid with one package tile per picture set plus a trailing store tile, and
 * keeps the tiles in buildedPackages keyed by set alias so each set is added once. Building runs
 * in this order: Started and Completed sets rebuilt from saved games, then sets from
 * Content.Regular, then the store tile, then a deferred reposition and the selection. Clicking a
 * tile opens its pages through pagesBuilder or, for an unavailable set, a preview or a no-internet
 * message. Cover-ready and fetch-completed events from ContentLoader update tiles later; OnDestroy
 * unsubscribes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DLC;
using SmartLocalization;

namespace PuzzleGame.Game.UI
{
    public class PackagesBuilder : MonoBehaviour
    {
        /// <summary>
        /// Raised at the end of BuildSavedPackages, not after RebildPackages.
        /// </summary>
        public Action OnPackagesBuilded;

        public PagesBuilder pagesBuilder;
        public UIGrid packagesHolder;
        UIScrollView packagesScroll;

        public static PackagesBuilder Instance;

        StorePackageItem morePackages;

        public string SelectedPackage;

        /// <summary>
        /// Keyed by set alias. addSetToRow returns the existing tile for a repeated alias instead
        /// of creating a second one.
        /// </summary>
        public Dictionary<string, PackageItem> buildedPackages;

        bool isRebuilding;

        public bool isInit;

        #region PUBLIC METHODS

        /// <summary>
        /// Instance is set on every call, but the grid, the dictionary and the event subscriptions
        /// are set up only on the first call. The fetch handler is subscribed only while a fetch is
        /// running and the cached content has expired.
        /// </summary>
        public void Init() 
        {
            Instance = this;

            if (!isInit) 
            {
                packagesScroll = packagesHolder.GetComponentInParent<UIScrollView>();
                buildedPackages = new Dictionary<string, PackageItem>();

                BuildSavedPackages();

                ContentLoader.OnCoverReady += updatePackageCover;

                if (ContentLoader.IsFetching && ContentLoader.IsExpired) 
                {
                    ContentLoader.OnFetchCompleated += onFetchCompleated;
                }

                isInit = true;
            }
        }

        /// <summary>
        /// Any existing store tile is removed first. When there is none, GetComponentInChildren
        /// returns null and the empty catch absorbs the exception. Tiles already in buildedPackages
        /// are reused, not duplicated.
        /// </summary>
        public void BuildSavedPackages() 
        {
            try {
                StorePackageItem pkg = packagesHolder.transform.GetComponentInChildren<StorePackageItem>();
                pkg.Dispose();
                NGUITools.Destroy(pkg.gameObject);
            } catch {
            }

            createSpecialPackages();
            createPackagesFromContent();
            createStorePackage();
            buildFinish();
  
        }

        /// <summary>
        /// Rebuilds only after Init. Unlike BuildSavedPackages, it also finds an inactive store
        /// tile, and it neither reselects nor raises OnPackagesBuilded. The reposition runs whether
        /// or not Init has happened.
        /// </summary>
        public void RebildPackages() 
        {
            if (isInit) {
                
                try {
                    StorePackageItem pkg = packagesHolder.transform.GetComponentInChildren<StorePackageItem>(true);
                    pkg.Dispose();
                    NGUITools.Destroy(pkg.gameObject);
                } catch {
                }

                createSpecialPackages();
                createPackagesFromContent();
                createStorePackage();

            }

            Reposition();
        }

        /// <summary>
        /// For an unavailable set, a preview is pushed when the device reports any network
        /// reachability, otherwise a pop-up with the localized no-internet message. An available
        /// set is marked selected and its pages are built.
        /// </summary>
        void onPackagesClick(PictureSet pictureSet)
        {
            if (!pictureSet.isAvailable)
            {
                if(Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Engine.UI.NavigationController.pushView(new PreviewPackageViewController(pictureSet,NGUIUIManager.GetUIRoot()));
                }else{
                    Engine.UI.NavigationController.pushViewPopUp(new InfoViewController(LanguageManager.Instance.GetTextValue("msgNoInternet") ,NGUIUIManager.GetUIRoot()));
                }
            }
            else
            {
                SetPackageSelected(pictureSet.Alias);
                pagesBuilder.BuildPictureSet(pictureSet);
            }
        }

        /// <summary>
        /// Acts, and unsubscribes itself, only when subscriptions are enabled. It adds promoted
        /// sets that are not obsolete, then removes promoted tiles whose set is gone or no longer
        /// promoted. If a removed set is the one shown in pagesBuilder, the default package is
        /// shown instead.
        /// </summary>
        void onFetchCompleated(bool isCompleated)
        {
            if (OpenIABStore.Instance.IsSubscribeEnable())
            {
                ContentLoader.OnFetchCompleated -= onFetchCompleated;

                List<PictureSet> special = new List<PictureSet>();

                foreach (PictureSet set in Content.Regular.Values)
                {
                    if (set.IsPromoted && set.Status != PictureSetStatus.OBSOLETE)
                    {
                        addSetToRow(PictureSetType.REGULAR, set, packagesHolder.gameObject);
                    }
                }

                // Collected first and removed after the loop, because removing from
                // buildedPackages while enumerating its Values would throw.
                List<PackageItem> redundantPackages = new List<PackageItem>();

                foreach (PackageItem package in buildedPackages.Values)
                {
                    if (package.IsPromoted)
                    {
                        bool isContent = Content.Regular.ContainsKey(package.Alias);
                        bool isContentPromoted = isContent && Content.Regular[package.Alias].IsPromoted;
                        if (!isContent || isContent && !isContentPromoted)
                        {
                            if (package.Alias == pagesBuilder.CurrentBuildedSet) 
                            {
                                pagesBuilder.BuildPictureSet(Content.DefaultOpenedPackage);
                            }

                            redundantPackages.Add(package);
                        }
                    }
                }

                foreach (PackageItem pkg in redundantPackages)
                {
                    pkg.Dispose();
                    buildedPackages.Remove(pkg.Alias);
                }

                // Keeps the store tile after any newly added tiles in the grid order.
                morePackages.transform.SetAsLastSibling();
                
                Reposition();
            }
        }

        #endregion

        #region UTILS

        /// <summary>
        /// With subscriptions enabled and at least one saved game, Content.Started and
        /// Content.Completed are recreated and filled from the save list. Each saved picture, found
        /// by package alias and image index, gets its status for that difficulty set to started or
        /// completed and its rotation state restored. A tile is added for each of the two sets only
        /// if the set ended up with pictures.
        /// </summary>
        void createSpecialPackages() 
        {
            if (OpenIABStore.Instance.IsSubscribeEnable())
            {
                SavedGameFile[] savedGames = SaveGameManager.LoadSavedGamesList().ToArray();

                PackageItem startedSet = null;
                PackageItem completedSet = null;

                if (savedGames.Length > 0)
                {
                    Content.Started = new PictureSet("Started", PictureSetType.STARTED);
                    Content.Completed = new PictureSet("Completed", PictureSetType.COMPLETED);

                    foreach (SavedGameFile savedFile in savedGames)
                    {
                        Picture picture = Content.GetPictureByAliasAndIndex(savedFile.packageCode, savedFile.image);

                        if (picture != null)
                        {
                            if (savedFile.completed)
                            {
                                picture.SetStatus(savedFile.difficulty, PictureStatusState.COMPLETED);
                                Content.Completed.AddPicture(picture);
                            }
                            else
                            {
                                picture.SetStatus(savedFile.difficulty, PictureStatusState.STARTED);
                                Content.Started.AddPicture(picture);
                            }

                            // Pictures loaded without these dictionaries get empty ones before the
                            // saved rotation is applied.
                            if (picture.PieceRotation == null) 
                                picture.PieceRotation = new SerializableDictionary<int, bool>();
                            if (picture.BestTime == null) 
                                picture.BestTime = new SerializableDictionary<int, int>();

                            picture.SetRotationState(savedFile.difficulty, savedFile.rotation);
                        }
                    }

                    if (Content.Started.Pictures.Length > 0) 
                    {
                        Content.Started.UpdateStatus();
                        startedSet = addSetToRow(PictureSetType.STARTED, Content.Started, packagesHolder.gameObject);
                    }
                    
                    if (Content.Completed.Pictures.Length > 0) 
                    {
                        Content.Completed.UpdateStatus();
                        completedSet = addSetToRow(PictureSetType.COMPLETED, Content.Completed, packagesHolder.gameObject);
                    }
                }
                
                // An immediate layout, separate from the deferred Reposition that buildFinish runs
                // later.
                packagesHolder.Reposition();
                packagesScroll.ResetPosition();
            }
        }

        /// <summary>
        /// With subscriptions enabled, a set gets a tile if it is paid and cannot be purchased, or
        /// if it is available and not obsolete; promoted sets that are not obsolete are also
        /// collected. Without subscriptions only the four named sets are collected. Collected sets
        /// go to createPromotedPackages, where addSetToRow skips any set that already has a tile.
        /// </summary>
        void createPackagesFromContent() 
        {
            List<PictureSet> special = new List<PictureSet>();

            foreach (PictureSet set in Content.Regular.Values) 
            {
                if (OpenIABStore.Instance.IsSubscribeEnable())
                {
                    if (set.IsPromoted && set.Status != PictureSetStatus.OBSOLETE)
                    {
                        special.Add(set);
                    }
                    if (!set.CouldBePurchased && set.IsPaid)
                    {
                        PackageItem setItem = addSetToRow(PictureSetType.REGULAR, set, packagesHolder.gameObject);
                    }
                    else if (set.isAvailable && set.Status != PictureSetStatus.OBSOLETE)
                    {
                        PackageItem setItem = addSetToRow(PictureSetType.REGULAR, set, packagesHolder.gameObject);
                    }
                }
                else
                {
                    if (set.Alias == "Butterflies" || set.Alias == "Castles" || set.Alias == "Nature" || set.Alias == "RetroCars")
                    {
                        special.Add(set);
                    }
                }
            }

            createPromotedPackages(special);
        }

        /// <summary>
        /// Adds a strictly free picture with the given index to Content.MyImages and refreshes the
        /// set's availability. No tile is created or refreshed here.
        /// </summary>
        public void addImageToMyImagesPackage(int index,string CoverPath)
        {
            Picture myImagesPicture = new Picture(Content.MyImages.Alias,index);
            myImagesPicture.IsStrictlyFree = true;
            Content.MyImages.AddPicture(myImagesPicture);
            Content.MyImages.UpdatePicturesAvailability();
        }

        void createPromotedPackages(List<PictureSet> sets)
        {
            foreach (PictureSet set in sets) 
            {
                PackageItem setItem = addSetToRow(PictureSetType.REGULAR, set, packagesHolder.gameObject);
            }

          
        }

        /// <summary>
        /// Returns the existing tile for a known alias without changing it. Otherwise it
        /// instantiates a tile under row, wires its click to onPackagesClick and records it, and
        /// only then sets the set's type and refreshes its status.
        /// </summary>
        PackageItem addSetToRow(PictureSetType type, PictureSet set, GameObject row, bool isPackageFake = false) 
        {
            if (buildedPackages.ContainsKey(set.Alias)) 
            {
                return buildedPackages[set.Alias].GetComponent<PackageItem>();
            }
            else 
            {
                GameObject packageItem = NGUITools.AddChild(row, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PACKAGE_ITEM));

                PackageItem packItem = packageItem.GetComponent<PackageItem>();
                packItem.SetPackageInfo(set);
                packItem.Init(onPackagesClick);
                packItem.IsPromoted = set.IsPromoted;

                buildedPackages.Add(set.Alias, packItem);

                set.SetType = type;
                set.UpdateStatus();

                return packItem;
            }
        }

        /// <summary>
        /// Creates a new store tile on every call, so callers remove the previous one first.
        /// </summary>
        void createStorePackage()
        {
            morePackages = NGUITools.AddChild(packagesHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TO_STORE_PACKAGE)).GetComponent<StorePackageItem>();
        }

        /// <summary>
        /// If SelectedPackage matches no tile, every tile ends up unselected.
        /// </summary>
        void buildFinish() 
        {
            Reposition();

            SetPackageSelected(SelectedPackage);

            isRebuilding = false;

            if (OnPackagesBuilded != null) OnPackagesBuilded();
        }

        /// <summary>
        /// Unity starts coroutines only on active objects, so while this object is inactive it
        /// retries every half second until it becomes active.
        /// </summary>
        void Reposition()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(RepositionCoroutine());
            }
            else
            {
                Invoke("Reposition", 0.5f);
            }
        }

        /// <summary>
        /// Waits until the end of the frame so newly added children are in place before the grid is
        /// laid out and the scroll view is reset.
        /// </summary>
        IEnumerator RepositionCoroutine()
        {
            yield return new WaitForEndOfFrame();

            packagesHolder.Reposition();
            packagesScroll.ResetPosition();
        }

        /// <summary>
        /// Called by ContentLoader when a cover is ready; each tile with a matching path reloads
        /// its cover.
        /// </summary>
        void updatePackageCover(string CoverPath) 
        {
            foreach (PackageItem pkg in buildedPackages.Values) 
            {
                if (pkg.CoverPath == CoverPath) 
                {
                    pkg.UpdateCover();
                }
            }
        }
        #endregion

        #region PUBLIC API

        /// <summary>
        /// Removes the store tile and every grid child, then runs the same cleanup as OnDestroy,
        /// which also clears Instance and isInit and drops the event subscriptions.
        /// </summary>
        public void ClearBuilder() 
        {
            isRebuilding = false;

            try {
                Debug.LogWarning("+STORE");
                StorePackageItem pkg = packagesHolder.transform.GetComponentInChildren<StorePackageItem>();
                pkg.Dispose();
                NGUITools.Destroy(pkg.gameObject);
            } catch {

            }

            clearBuilder();
            OnDestroy();
        }

        /// <summary>
        /// Only the tile whose alias matches is selected; all others are cleared, so a null or
        /// unknown alias deselects every tile.
        /// </summary>
        public void SetPackageSelected(string packageAlias)
        {
            foreach (PackageItem package in buildedPackages.Values)
            {
                if (package.Alias == packageAlias)
                {
                    package.IsSelected = true;
                }
                else
                {
                    package.IsSelected = false;
                }
            }
        }

        #endregion

        #region PRIVATE

        private void clearBuilder() 
        {
            while (packagesHolder.transform.childCount > 0) 
            {
                PackageItem pkgItm = packagesHolder.transform.GetChild(0).GetComponent<PackageItem>();
                pkgItm.Dispose();
                NGUITools.Destroy(packagesHolder.transform.GetChild(0));
                pkgItm = null;
            }
        }

        #endregion

        /// <summary>
        /// Stops pending coroutines and releases the static and event references this builder
        /// holds, so a later Init sets everything up again.
        /// </summary>
        void OnDestroy() 
        {
            StopAllCoroutines();
            morePackages.Dispose();
            Instance = null;
            OnPackagesBuilded = null;
            isInit = false;
            ContentLoader.OnCoverReady -= updatePackageCover;
            ContentLoader.OnFetchCompleated -= onFetchCompleated;
        }
    }
}
