/*
 * Store section container that titles itself and re-lays out its item grid. SetSectionProperties
 * stores the name, filter flag and content type. Reposition starts a coroutine that, after a short
 * delay, repositions the UIGrid, resets the enclosing UIScrollView and, for banner sections, pins
 * the section's x position to 0.
 */
using System.Collections;
using UnityEngine;
using DLC;


public class SectionBehaviour : MonoBehaviour
{
    public Transform itemsList;
    private UIGrid packageGrid;
    private UIScrollView packageScroll;
    public StoreSectionContentType ContentType;
    public bool ShowInFilter;

    [SerializeField]
    private UILabel sectionName;

    private void Awake()
    {
        packageGrid = itemsList.GetComponent<UIGrid>();
        packageScroll = packageGrid.GetComponentInParent<UIScrollView>();
    }

    private string _name;

    public void SetSectionProperties(string name, bool ShowInFilter, StoreSectionContentType ContentType)
    {
        // A null or empty name leaves every property unchanged, including ShowInFilter and
        // ContentType.
        if (!string.IsNullOrEmpty(name))
        {
            _name = name;
            this.ShowInFilter = ShowInFilter;
            this.ContentType = ContentType;
            // Banner sections get no title text.
            if (this.ContentType != StoreSectionContentType.BANNER)
            {
                sectionName.text = _name.ToUpper();
            }
        }
    }

    public void Reposition()
    {
        StartCoroutine(RepositionCoroutine());
    }

    IEnumerator RepositionCoroutine()
    {
        yield return new WaitForSeconds(0.05f);
        packageGrid.Reposition();
        packageScroll.ResetPosition();
        if (ContentType == StoreSectionContentType.BANNER)
        {
            this.transform.localPosition = new Vector3(0f, this.transform.localPosition.y, this.transform.localPosition.z);
        }
    }

    private void OnDestroy()
    {
        // Stops any pending RepositionCoroutine.
        StopAllCoroutines();
    }
}
