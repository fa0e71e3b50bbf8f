/*
 * Builds the store screen's sections from DLC.Content.Instance.StoreSections. Init runs once: it
 * subscribes to cover-ready events, and to fetch completion while expired content is being
 * fetched, builds, and then publishes itself as the static Instance. Each build sorts the
 * sections, destroys old section objects and creates one object per non-banner section, filled
 * with package tiles. It then hides the sections left empty and relayouts after a fixed update.
 * The tiles it creates are kept in packages so UpdateList can refresh their icons.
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
    public class StoreBuilder : MonoBehaviour
    {
        public Action OnStoreBuilded;

        [SerializeField]
        private UITable packageSectionsHolder;
        [SerializeField]
        private UIScrollView packageSectionScroll;

        private Dictionary<string, PackageItem> buildedPackages;

        private bool isInit;

        /// <summary>
        /// Holds the sections of the current build in sorted order; it is refilled on every
        /// CreateCestions.
        /// </summary>
        private List<StoreSection> sections = new List<StoreSection>();
        public static StoreBuilder Instance;
        // ПРОТОТИП
        // отображается при былде элементов ГП
        // для обновления состояния элементов
        private List<PackageBehavior> packages = new List<PackageBehavior>();
        private List<BannerBehaviour> banners = new List<BannerBehaviour>();
        public void Init()
        {
            if (isInit)
                return;

            buildedPackages = new Dictionary<string, PackageItem>();

            DLC.ContentLoader.OnCoverReady += updatePackageCover;

            if (DLC.ContentLoader.IsFetching && DLC.ContentLoader.IsExpired)
            {
                DLC.ContentLoader.OnFetchCompleated += onFetchCompleated;
            }

            CreateCestions();
            // Instance is set only after the first build inside Init has finished.
            Instance = this;
            isInit = true;
        }


        private void CreateCestions()
        {

            DLC.Content.Instance.RemovePreCompiledContentFromInstance();


            // The tracking lists are cleared together with the UI, so UpdateList only reaches
            // tiles from the latest build.
            sections.Clear();
            packages.Clear();
            banners.Clear();
            sections.AddRange(DLC.Content.Instance.StoreSections.Values);
            // The order follows StoreSection's default comparison.
            sections.Sort();

            foreach (Transform s in packageSectionsHolder.transform)
            {
                if (s.gameObject.GetComponent<SectionBehaviour>() != null)
                {
                    Destroy(s.gameObject);
                }
            }

            foreach (var section in sections)
            {
                // Banner sections get no UI object here, so within a build the prefab chooser is
                // only asked for non-banner types.
                if (section.ContentType != DLC.StoreSectionContentType.BANNER)
                {
                    GameObject uiSection = NGUITools.AddChild(packageSectionsHolder.gameObject, getSectionPrefabBySectionType(section.ContentType));
                    uiSection.name = section.SectionUIObjectName;

                    SectionBehaviour sectionBehaviour = uiSection.GetComponent<SectionBehaviour>();
                    sectionBehaviour.SetSectionProperties(section.Name, section.AlwaysShowInFilter, section.ContentType);
                    CreatePackages(sectionBehaviour, section);

                    // A section whose item list ends up with no children is deactivated rather
                    // than removed.
                    CheckEmptySections(sectionBehaviour);
                }
            }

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
            yield return new WaitForFixedUpdate();

            packageSectionsHolder.Reposition();
            packageSectionScroll.ResetPosition();
        }

        private GameObject getSectionPrefabBySectionType(StoreSectionContentType type)
        {

            return PrefabsManager.LoadPrefab(type == StoreSectionContentType.BUNDLE ? PrefabsManager.PREFABS_FEATURES.STORE_BUNDLE_SECTION : PrefabsManager.PREFABS_FEATURES.STORE_BANNER_SECTION);

        }

        public void CreatePackages(SectionBehaviour uiSection, DLC.StoreSection section)
        {
            // Existing item children are destroyed (at the end of the frame) before the new ones
            // are added.
            foreach (Transform p in uiSection.itemsList)
            {
                Destroy(p.gameObject);
            }
            if (section.ContentType == DLC.StoreSectionContentType.BANNER)
            {
                foreach (var set in section.Banners)
                {
                    if (set != null)
                    {
                        if (!set.isCoverAvailable)
                        {
                            // A missing cover is requested up front, and the tile is still created
                            // right away.
                            DLC.ContentLoader.RequestMainCover(set);
                        }
                        AddSetToRow(set, uiSection.itemsList);


                    }
                }
            }
            else
            {
                foreach (var set in section.PictureSets)
                {
                    // A picture set is listed only when it is non-null and flagged
                    // ShouldBeDisplayed.
                    if (set != null && set.ShouldBeDisplayed)
                    {
                        if (!set.isCoverAvailable)
                        {
                            DLC.ContentLoader.RequestMainCover(set);
                        }
                        AddSetToRow(set, uiSection.itemsList);

                    }
                }
            }
            uiSection.Reposition();
        }
        // обновляем иконки
        public void UpdateList(){
             // Re-evaluates the icon of every tile from the latest build without rebuilding any
             // sections.
             foreach (var pack in packages)
             {
                 pack.setPackageIcon();
             }
        }
        private PackageBehavior AddSetToRow(DLC.PictureSet set, Transform row)
        {

            GameObject packageItem = NGUITools.AddChild(row.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_PACKAGE_ITEM));
            PackageBehavior packageBehaviour = packageItem.GetComponent<PackageBehavior>();

            packages.Add(packageBehaviour);
            // The set's status is refreshed before the tile is given the set, so the tile is
            // configured from the current status.
            set.UpdateStatus();// important!
            packageBehaviour.SetPackageInfo(set);

            return packageBehaviour;
        }
        private BannerBehaviour AddSetToRow(DLC.StoreBanner set, Transform row)
        {

            GameObject packageItem = NGUITools.AddChild(row.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_BANNER_ITEM));
            BannerBehaviour bannerBehaviour = packageItem.GetComponent<BannerBehaviour>();

            banners.Add(bannerBehaviour);

            bannerBehaviour.SetPackageInfo(set);

            return bannerBehaviour;
        }

        private void onFetchCompleated(bool isCompleated)
        {
            CreateCestions();
        }

        /// <summary>
        /// Refreshes every recorded item whose cover path equals the path reported ready; several
        /// items can share one path.
        /// </summary>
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
            // Both handlers are removed so the static loader events stop calling into a destroyed
            // builder.
            DLC.ContentLoader.OnCoverReady -= updatePackageCover;
            DLC.ContentLoader.OnFetchCompleated -= onFetchCompleated;
        }




    }
}
