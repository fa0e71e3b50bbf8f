/*
 * Builds a horizontal row of banner widgets for a store section. CreateBanners runs only for
 * banner sections: it destroys the existing children of the section's item list, then adds a
 * container widget. That container's width is the summed banner widths plus padding, and one
 * prefab instance is added per banner. The instances are kept in bannersList so the anchoring pass
 * can tie each banner's edges to its neighbours or to the container. Finally it copies the content
 * type and filter flag onto the UI section.
 */
using System.Collections.Generic;
using UnityEngine;

using DLC;


public class BannerLayout {
    private List<GameObject> bannersList;
    private GameObject       bannerPrefab;
    private int              bannersLength;

    public BannerLayout(GameObject bannerPrefab) {
        bannersList      = new List<GameObject>();
        this.bannerPrefab  = bannerPrefab;
        bannersLength = 0;
    }

    public void CreateBanners(SectionBehaviour uiSection, StoreSection section) {
        // Non-banner sections are left untouched, including their existing items.
        if (section.ContentType != StoreSectionContentType.BANNER)
            return;
        foreach (Transform banner in uiSection.itemsList) {
            GameObject.Destroy(banner.gameObject);
        }

        CreateBannerHorizontalLayout (uiSection, section);

        uiSection.ContentType = section.ContentType;
        uiSection.ShowInFilter = section.AlwaysShowInFilter;
    }

    private GameObject AddBannerToRow(StoreBanner banner, Transform row) {
        return NGUITools.AddChild(row.gameObject, bannerPrefab);
    }

    private void CreateBannerHorizontalLayout(SectionBehaviour uiSection, StoreSection section) {
        List<StoreBanner> sectionBanners = section.Banners;
        bannersList.Clear();

        // Width is the sum of banner widths plus 20 per banner: banners 300 and 200 wide give 500
        // + 40 = 540.
        bannersLength = GetMaxBannersLength(sectionBanners);
        GameObject bannerContainer = AddBannerContainer(uiSection.gameObject, bannersLength, sectionBanners.Count);
        
        foreach (StoreBanner banner in sectionBanners) {
            bannersList.Add(AddBannerToRow(banner, bannerContainer.gameObject.transform));
        }

        UpdateBannersSize(bannerContainer.transform);
    }

    /// <summary>
    /// A single banner spans the container. Otherwise the first banner's left edge is anchored to
    /// the container and its right edge to the next banner. The last banner is anchored to the
    /// previous banner and the container. Middle banners are anchored to both neighbours. With no
    /// banners nothing is anchored.
    /// </summary>
    private void UpdateBannersSize(Transform parent) {
        if (bannersList.Count == 1) {
            UpdateBannerAnchors(bannersList[0], parent, parent, 0);
        }
        else {
            for (int i = 0; i < bannersList.Count; i++) {
                if (i == 0) {
                    UpdateBannerAnchors(bannersList[i], parent, bannersList[i+1].transform, i);
                }
                else if (i == bannersList.Count-1) {
                    UpdateBannerAnchors(bannersList[i], bannersList[i-1].transform, parent, i);
                }
                else {
                    UpdateBannerAnchors(bannersList[i], bannersList[i-1].transform, bannersList[i+1].transform, i);
                }
            }
        }
    }

    /// <summary>
    /// Both edges get an offset of 5 and height drives the aspect ratio. Relative 0 is a target's
    /// left edge and 1 its right edge, so a middle banner starts at the previous banner's right
    /// edge and ends at the next one's left edge.
    /// </summary>
    private void UpdateBannerAnchors(GameObject banner, Transform leftPosition, Transform RightPosition, int currentBannerPosition) {
        UIWidget widget = banner.GetComponent<UIWidget>();
        widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        widget.leftAnchor.Set(0.0f, 5);
        widget.rightAnchor.Set(0.0f, 5   );
        widget.leftAnchor.target  = leftPosition;
        widget.rightAnchor.target = RightPosition;
        if (bannersList.Count > 1) {
            if (currentBannerPosition == 0) {
                widget.leftAnchor.relative = 0;
                widget.rightAnchor.relative = 0;
            }
            else if (currentBannerPosition == bannersList.Count - 1) {
                widget.leftAnchor.relative = 1;
                widget.rightAnchor.relative = 1;
            }
            else {
                widget.leftAnchor.relative  = 1;
                widget.rightAnchor.relative = 0;
            }
        }
        else {
            widget.leftAnchor.relative  = 0;
            widget.rightAnchor.relative = 1;
        }
        widget.ResetAndUpdateAnchors();
    }

    private int GetMaxBannersLength(List<StoreBanner> banners) {
        int length = 0;

        foreach (StoreBanner banner in banners) {
            // Each width is truncated to int before summing.
            length += (int)banner.Size.x;
        }

        return length;
    }

    private GameObject AddBannerContainer(GameObject parent, int containerWidth, int bannersLentgh) {
        GameObject rowGameObject = NGUITools.AddChild(parent);
        rowGameObject.name = "bannerLayout";

        UIWidget widget = rowGameObject.AddComponent<UIWidget>();
        widget.width    = containerWidth + 20 * bannersLentgh;

        return rowGameObject;
    }
}
