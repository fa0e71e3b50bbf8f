/*
 * Fills the pages grid with one PageItem per picture of the chosen set plus a trailing store page,
 * and keeps the tiles in buildedPages keyed by picture file name. Only one set is shown at a time:
 * building a different set clears the grid first, and asking for the set already shown does
 * nothing. Init picks the first set to show. ContentLoader's cover-ready event refreshes matching
 * tiles until OnDestroy unsubscribes.
 */
using DLC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PuzzleGame.Game.UI 
{
    using UnityEngine;

    public class PagesBuilder : MonoBehaviour 
    {
        /// <summary>
        /// Static, so destroying any builder clears every listener registered on it.
        /// </summary>
        public static Action OnPagesBuilded;
        
        public UIGrid pagesHolder;
        UIScrollView pagesScroll;

        PictureSet currentSet;

        /// <summary>
        /// Throws if no set has been built yet.
        /// </summary>
        public string CurrentBuildedSet 
        {
            get 
            {
                return currentSet.Alias;
            }
        }

        bool IsAnyPageBuilded 
        {
            get 
            {
                return currentSet == null ? false : true;
            }
        }

        Dictionary<string, PageItem> buildedPages;
        PageItem morePackages;

        bool isInit;

        
        /// <summary>
        /// On the first call it shows a just-downloaded package, which is then cleared so it opens
        /// only once; otherwise the default package; otherwise the first regular set.
        /// </summary>
        public void Init() 
        {
            if (!isInit) 
            {
                buildedPages = new Dictionary<string, PageItem>();
                
                if (Content.DownloadedPackage != null)
                {
                    BuildPictureSet(Content.DownloadedPackage);
                    Content.DownloadedPackage = null;
                }
                else if (Content.DefaultOpenedPackage != null)
                {
                    BuildPictureSet(Content.DefaultOpenedPackage);
                }
                else
                {
                    BuildPictureSet(Content.Regular.Values.First());
                }
                
                
                ContentLoader.OnCoverReady += updatePagesCover;

                isInit = true;
            }
        }

        #region PUBLIC API

        public void BuildPictureSet(PictureSet pictureSet) 
        {
            // Any set aliased Started is swapped for Content.Started, which PackagesBuilder
            // rebuilds from saved games, so the current list is shown.
            if (pictureSet.Alias == "Started") pictureSet = Content.Started;

            // Returns early for the set already shown, so repeated clicks on the same package do
            // not rebuild it.
            if (currentSet != null &&  currentSet.Alias == pictureSet.Alias) return;

            if(IsAnyPageBuilded) 
            {
                ClearBuilder();
            }

            currentSet = pictureSet;

            foreach (Picture pic in pictureSet.Pictures) 
            {
                GameObject pageItem = NGUITools.AddChild(pagesHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PAGE_ITEM));
                PageItem pgItem = pageItem.GetComponent<PageItem>();
                pgItem.Init(pictureSet, pic);
                // Two pictures with the same file name would throw here, because Add rejects
                // duplicate keys.
                buildedPages.Add(pic.Filename, pgItem);
            }

            morePackages = NGUITools.AddChild(pagesHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TO_STORE_PAGE)).GetComponent<PageItem>();

            Reposition();
            OnBuildFinish();
           
            pagesHolder.Reposition();
            try {
                // Centers the scroll on the second page. With fewer than two pages ElementAt
                // throws, and the view is recentered instead.
                GetComponentInChildren<UICenterOnChild>().CenterOn(buildedPages.Values.ElementAt<PageItem>(1).transform);
            }
            catch
            {
                GetComponentInChildren<UICenterOnChild>().Recenter();
            }
        }

        #endregion

        void OnBuildFinish() 
        {
            if (OnPagesBuilded != null) OnPagesBuilded();
        }

        #region UTILS

        void updatePagesCover(string CoverPath) 
        {
            foreach (PageItem page in buildedPages.Values) 
            {
                if (page.CoverPath == CoverPath) 
                {
                    page.UpdateCover();
                }
            }
        }

        void Reposition() 
        {
            StartCoroutine(RepositionCoroutine());
                
        }

        IEnumerator RepositionCoroutine()
        {
            yield return new WaitForEndOfFrame();
        }
        #endregion

        #region PUBLIC API

        /// <summary>
        /// The store page is removed separately first; the empty catch covers a grid without one.
        /// </summary>
        public void ClearBuilder() 
        {
            try {
                ToStorePage pkg = pagesHolder.transform.GetComponentInChildren<ToStorePage>();
                pkg.Dispose();
                NGUITools.Destroy(pkg.gameObject);
            } catch {

            }

            clearBuilder();
        }

        #endregion

        private void clearBuilder() 
        {
            // Cleared first so that a later BuildPictureSet with the same alias is not skipped.
            currentSet = null;

            while (pagesHolder.transform.childCount > 0) 
            {
                PageItem pgItem = pagesHolder.transform.GetChild(0).GetComponent<PageItem>();
                pgItem.Dispose();
                NGUITools.Destroy(pagesHolder.transform.GetChild(0));
                pgItem = null;
            }

            buildedPages.Clear();
        }

        /// <summary>
        /// Drops the static callback and the event subscription so nothing calls back into a
        /// destroyed builder.
        /// </summary>
        void OnDestroy() 
        {
            isInit = false;
            OnPagesBuilded = null;
            ContentLoader.OnCoverReady -= updatePagesCover;
        }
    }
}
