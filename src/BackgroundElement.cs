/*
 * One tile in the background picker. It shows a background's cover and passes a tap to the
 * BackgroundView that owns it, which decides whether the background is applied and where the
 * border goes. InitElement must run after Awake, because the cover request uses the UITexture that
 * Awake caches.
 */
using DLC;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundElement : MonoBehaviour, IHaveTexture
{
    [SerializeField]
    private GameObject border;

    public Background background;

    [HideInInspector]
    public Transform cachedTransform;

    private UITexture texture;

    private BackgroundView view;

    private UIButtonColor button;

    public string Name
    {
        get
        {
            return background.Name;
        }
    }


    private void Awake()
    {
        this.cachedTransform = base.transform;
        this.texture = this.cachedTransform.GetComponent<UITexture>();
        this.button = base.GetComponent<UIButtonColor>();
        // The click is bound on the button's own GameObject, and OnDestroy sets that same handler
        // back to null.
        UIEventListener.Get(this.button.gameObject).onClick = new UIEventListener.VoidDelegate(this.ApplyBackground);
    }

    public void InitElement(Background background, BackgroundView view)
    {
        this.background = background;
        this.view = view;
        // The cover already on disk is used first; otherwise the cover is requested from its
        // external path.
        if (background.isCoverAvailable)
        {
            this.RequestTexture(background.LocalCoverPath, this.texture);
            return;
        }
        this.RequestTexture(background.ExternalCoverPath, this.texture);
    }

    public void ApplyBackground(GameObject sender)
    {
        this.view.ApplyBackground(this);
    }

    public void SetBorderActiveState(bool isEnabled)
    {
        this.border.SetActive(isEnabled);
    }

    private void RequestTexture(string path, UITexture texture)
    {
        LocalTextureLoader.RequestTexture(this, path, texture);
    }

    /// <summary>
    /// Clears the texture and material, destroys the UITexture component, then unbinds the click
    /// handler set in Awake.
    /// </summary>
    private void OnDestroy()
    {
        this.texture.mainTexture = null;
        this.texture.material = null;
        UnityEngine.Object.Destroy(this.texture);
        UIEventListener.Get(this.button.gameObject).onClick = null;
    }

    public void LocalTextureLoaded(List<UITexture> victims)
    {
    }
}
