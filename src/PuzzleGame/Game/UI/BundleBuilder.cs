/*
 * Builds a store grid from DLC bundles. Init runs once: it caches the grid and its scroll view and
 * takes the banner and bundle collections from DLC.Content.Instance. If expired content is being
 * fetched, it also subscribes to fetch completion, then builds. Every build destroys the section
 * and banner children made earlier, adds one item per non-null bundle and relayouts the grid after
 * a fixed update.
 */
using UnityEngine;
using System;
using System.Collections;
using Engine;
using Engine.UI;
using System.Collections.Generic;
using PuzzleGame.Game.UI;
using DLC;

namespace PuzzleGame.Game.UI
{
    public class BundleBuilder : MonoBehaviour
    {
        public Action OnStoreBuilded;

        private UIGrid sectionsHolder;
        private UIScrollView sectionScroll;

        private Dictionary<string, PackageItem> buildedPackages;

        Dictionary<string, StoreBundle> bundles;
        Dictionary<string, StoreBanner> banners;

        private bool isInit;

        public void Init()
        {
            // The guard stops repeated calls from subscribing or building twice.
            if (isInit)
                return;

            sectionsHolder = GetComponentInChildren<UIGrid>();
            sectionScroll = sectionsHolder.GetComponentInParent<UIScrollView>();

            banners = DLC.Content.Instance.StoreBanners;
            bundles = DLC.Content.Instance.StoreBundles;
            if (DLC.ContentLoader.IsFetching && DLC.ContentLoader.IsExpired)
            {
                DLC.ContentLoader.OnFetchCompleated += onFetchCompleated;
            }

            CreateCestions();
            isInit = true;
        }


        private void CreateCestions()
        {

            DLC.Content.Instance.RemovePreCompiledContentFromInstance();


            // Unity's Destroy takes effect at the end of the frame, so destroying children inside
            // this loop does not disturb the iteration.
            foreach (Transform s in sectionsHolder.transform)
            {
                if (s.gameObject.GetComponent<SectionBehaviour>() != null || s.gameObject.GetComponent<BannerBehaviour>() != null)
                {
                    Destroy(s.gameObject);
                }
            }
            CreatePackages();
            Reposition();
        }

        private void CheckEmptySections(SectionBehaviour section)
        {
            if (section.itemsList.childCount > 0)
                section.gameObject.SetActive(true);
            else
                section.gameObject.SetActive(false);
        }

        private void Reposition()
        {
            StartCoroutine(RepositionCoroutine());
        }

        private IEnumerator RepositionCoroutine()
        {
            // Waiting a fixed update lets the pending Destroy calls complete, so the grid lays out
            // only the new children before the scroll resets.
            yield return new WaitForFixedUpdate();

            sectionsHolder.Reposition();
            sectionScroll.ResetPosition();
        }

        private GameObject getSectionPrefabBySectionType(StoreSectionContentType type)
        {

            return PrefabsManager.LoadPrefab(type == StoreSectionContentType.BUNDLE ? PrefabsManager.PREFABS_FEATURES.STORE_BUNDLE_SECTION : PrefabsManager.PREFABS_FEATURES.STORE_BANNER_SECTION);

        }


        public void CreatePackages()
        {
            foreach (var set in bundles.Values)
            {
                if (set != null)
                {
                    AddSetToRow(set);
                }
            }
        }
        private PackageBehavior AddSetToRow(DLC.StoreBundle set)
        {

            // Every bundle gets the banner item prefab. The returned component is null if that
            // prefab has no PackageBehavior.
            GameObject packageItem = NGUITools.AddChild(sectionsHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_BANNER_ITEM));
            PackageBehavior packageBehaviour = packageItem.GetComponent<PackageBehavior>();

            return packageBehaviour;
        }

        private void onFetchCompleated(bool isCompleated)
        {
            // A finished fetch rebuilds the whole grid from the current content.
            CreateCestions();
        }

        private void updatePackageCover(string CoverPath)
        {
            foreach (var package in buildedPackages.Values)
            {
                if (package.CoverPath == CoverPath)
                    package.UpdateCover();
            }
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added has no effect in C#.
            DLC.ContentLoader.OnFetchCompleated -= onFetchCompleated;
        }




    }
}
