/*
 * Fills a table with one preview item per picture of a set. The items are kept in a dictionary
 * keyed by file name, so cover-ready notifications from ContentLoader reach the items showing that
 * cover. Init must run once before building; it finds the scroll view and subscribes to those
 * notifications. Building the same alias again does nothing, while a different set clears the old
 * items first. OnPreviewBuilded fires at the end of each real build, and the layout waits for the
 * end of the frame.
 */
using DLC;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class PreviewBuilder : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every builder, and OnDestroy of any builder clears all
        /// subscribers.
        /// </summary>
        public static System.Action OnPreviewBuilded;

        public UITable previewPagesHolder;

        UIScrollView scroll;

        PictureSet currentSet;

        Dictionary<string, PreviewPackageItem> buildedPages;

        bool isInit;
        int timeShowArrow = 0;

        public string CurrentBuildedSet
        {
            get { return currentSet.Alias; }
        }

        private bool IsAnyPageBuilded
        {
            get { return currentSet != null; }
        }

        public void Init()
        {
            // The guard keeps a repeated Init from adding a second OnCoverReady subscription.
            if (!isInit)
            {
                scroll = previewPagesHolder.GetComponentInParent<UIScrollView>();
                buildedPages = new Dictionary<string, PreviewPackageItem>();
                ContentLoader.OnCoverReady += updatePagesCover;
                isInit = true;
            }
        }

        public void BuildPictureSet(PictureSet pictureSet)
        {
            // The same alias is already built, so the existing items are kept.
            if (currentSet != null && currentSet.Alias == pictureSet.Alias)
            {
                return;
            }

            if (IsAnyPageBuilded)
            {
                ClearBuilder();
            }

            currentSet = pictureSet;

            bool _downloadPreview = false;

            foreach (Picture picture in pictureSet.Pictures)
            {
                GameObject previdePackageItemFasade = NGUITools.AddChild(previewPagesHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PREVIEW_PACKAGE_ITEM));
                PreviewPackageItem pItem = previdePackageItemFasade.GetComponent<PreviewPackageItem>();
                pItem.Init(picture);

                // Dictionary.Add throws on a repeated file name, so the pictures of a set need
                // distinct names.
                buildedPages.Add(picture.Filename, pItem);

                // The first missing cover file triggers one request for all covers of the set;
                // later missing files add no request.
                if (!_downloadPreview && !File.Exists(picture.CoverPath))
                {
                    _downloadPreview = true;
                    DLC.ContentLoader.RequestAllCovers(pictureSet);
                }
            }

            Reposition();

            OnBuildFinish();
        }

        void Reposition()
        {
            // Runs in a coroutine, so the grid is repositioned after OnPreviewBuilded has already
            // fired.
            StartCoroutine(RepositionCoroutine());
        }

        IEnumerator RepositionCoroutine()
        {
            yield return new WaitForEndOfFrame();
            previewPagesHolder.GetComponent<UIGrid>().Reposition();
            scroll.ResetPosition();
        }

        private void OnBuildFinish()
        {
            if (OnPreviewBuilded != null)
                OnPreviewBuilded();
        }

        private void updatePagesCover(string CoverPath)
        {
            foreach (var page in buildedPages.Values)
            {
                // Every item with a matching cover path reloads, not only the first.
                if (page.CoverPath == CoverPath)
                {
                    page.UpdateCover();

                }
            }
        }

        public void ClearBuilder()
        {
            // Clearing currentSet lets the next BuildPictureSet rebuild even the same alias.
            currentSet = null;

            while (previewPagesHolder.transform.childCount > 0)
            {
                Transform child = previewPagesHolder.transform.GetChild(0);
                PreviewPackageItem pageItem = child.GetComponent<PreviewPackageItem>();
                pageItem.Dispose();
                NGUITools.Destroy(child);
                pageItem = null;
            }

            buildedPages.Clear();
        }

        void OnDestroy()
        {
            OnPreviewBuilded = null;
            DLC.ContentLoader.OnCoverReady -= updatePagesCover;
        }
    }
}
