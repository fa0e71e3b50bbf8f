/*
 * Keeps the selected background in static state and puts its image onto the registered
 * BackgroundGameObject. Content.Backgrounds is the catalogue. Init picks the active entry.
 * ApplyBackground marks only the matching entry active, saves through ContentLoader and loads the
 * texture. DownloadBackgroundsPack fetches missing covers and images and raises OnCoverDownloaded
 * or OnBackgroundDownloaded for each one. The events and LocalTextureLoader requests use the
 * instance stored in Awake, so Awake must run first.
 */
using DLC;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BackgroundManager : MonoBehaviour, IHaveTexture
{
    private static BackgroundManager sharedInstance;
    private const string DEFAULT_BACKGROUND_NAME = "Default";
    public static bool IsReady = false;

    /// <summary>
    /// Reading this while no background is set falls back to the catalogue entry named Default, and
    /// keeps that entry as the current one.
    /// </summary>
    public static Background CurrentBackground
    {
        get
        {
            if (BackgroundManager._currentBackground == null)
            {
                BackgroundManager._currentBackground = BackgroundManager.GetDefaultBackground();
            }
            return BackgroundManager._currentBackground;
        }
        set
        {
            BackgroundManager._currentBackground = value;
        }
    }

    public static event EventHandler<BackgroundManagerEventArgs> OnCoverDownloaded;

    public static event EventHandler<BackgroundManagerEventArgs> OnBackgroundDownloaded;

    private static Background GetDefaultBackground()
    {
        return Content.Backgrounds[DEFAULT_BACKGROUND_NAME];
    }

    private void Awake()
    {
        // Resets the static state, so a reloaded scene starts from Default until Init or
        // ApplyBackground picks another background.
        BackgroundManager.sharedInstance = this;
        IsReady = false;
        CurrentBackground = null;
    }

    public static void Init()
    {
        // If several entries are active, the last one enumerated wins. If none is active,
        // CurrentBackground stays null and the getter falls back to Default.
        foreach (Background bg in Content.Backgrounds.Values)
        {
            if (bg.IsActive)
            {
                BackgroundManager.CurrentBackground = bg;
            }
        }
    }

    public static void DownloadBackgroundsPack()
    {
        foreach (Background bg in Content.Backgrounds.Values)
        {
            if (!bg.isCoverAvailable)
            {
                RequestCover(bg);
            }
            if (!bg.isBackgroundAvailable)
            {
                RequestBackground(bg);
            }
        }
    }

    private static void RequestBackground(Background bg)
    {
        LoadTexture(bg.Name, bg.ExternalBackgroundPath, bg.LocalBackgroundPath, OnBackgroundDownloaded);
    }

    private static void RequestCover(Background bg)
    {
        LoadTexture(bg.Name, bg.ExternalCoverPath, bg.LocalCoverPath, OnCoverDownloaded);
    }

    /// <summary>
    /// Calls the given handler with the background name in one of two ways: at once when the local
    /// file exists, or later from the callback passed to StartDownload. The handler is a plain
    /// delegate parameter, so ApplyBackgroundToTexture can pass its own lambda in place of one of
    /// the events.
    /// </summary>
    private static void LoadTexture(string backgroundName, string externalPath, string localpath, EventHandler<BackgroundManagerEventArgs> OnDownloaded)
    {
        var args = new BackgroundManagerEventArgs(backgroundName);

        if (!File.Exists(localpath))
        {
            Analytics.MonoSingleton<DLC.Downloader.MonoDownloader>.Instance.StartDownload(externalPath, localpath, new Action<DownloaderTask>((t) =>
            {
                if (OnDownloaded != null)
                    OnDownloaded(BackgroundManager.sharedInstance, args);
            }));
        }
        else
        {            
            if (OnDownloaded != null)
                OnDownloaded(BackgroundManager.sharedInstance, args);
        }
    }

    public class BackgroundManagerEventArgs : EventArgs
    {
        public BackgroundManagerEventArgs(string backgroundName)
        {
            this.backgroundName = backgroundName;
        }

        public string backgroundName { get; set; }
    }

    public static bool ApplyBackground(Background background)
    {
        // Succeeds if the image is already on disk, or if the device has some network reachability
        // and can still download it. Otherwise nothing changes and false is returned.
        if (isCanApplyBackground(background))
        {
            CurrentBackground = background;
            // Marks the entry with the matching name active and clears all others, then saves the
            // flags.
            foreach (Background bg in Content.Backgrounds.Values)
            {
                if (bg.Name == background.Name)
                {
                    Content.Backgrounds[bg.Name].IsActive = true;
                }
                else
                {
                    Content.Backgrounds[bg.Name].IsActive = false;
                }
            }
            ContentLoader.Save();
            ApplyBackgroundToTexture(background);
            return true;
        }
        return false;
    }

    private static bool isCanApplyBackground(Background background)
    {
        return background.isBackgroundAvailable || !(Application.internetReachability == NetworkReachability.NotReachable);
    }

    private static void ApplyBackgroundToTexture(Background background)
    {
        // When the image is local, it is loaded straight onto the registered object's texture,
        // which is null if no BackgroundGameObject has registered yet.
        if (background.isBackgroundAvailable)
        {
            RequestTexture(CurrentBackground.LocalBackgroundPath, GetCurrentBackgroundObjectTexture());
            return;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        // Downloads to the local path and then loads from there. The lambda takes the place of
        // OnBackgroundDownloaded, so that event is not raised on this path.
        LoadTexture(background.Name, CurrentBackground.ExternalBackgroundPath, CurrentBackground.LocalBackgroundPath, new EventHandler<BackgroundManager.BackgroundManagerEventArgs>((sender, args) =>
        {
            RequestTexture(CurrentBackground.LocalBackgroundPath, GetCurrentBackgroundObjectTexture());
        }));
    }

    private static UITexture GetCurrentBackgroundObjectTexture()
    {
        if (currentBackgroundObject == null)
        {
            return null;
        }
        return currentBackgroundObject.GetTexture();
    }

    private static void RequestTexture(string path, UITexture texture)
    {
        LocalTextureLoader.RequestTexture(BackgroundManager.sharedInstance, path, texture);
    }

    public void LocalTextureLoaded(System.Collections.Generic.List<UITexture> victims)
    {
    }

    private static BackgroundGameObject currentBackgroundObject;

    public static Background _currentBackground;

    /// <summary>
    /// Called from BackgroundGameObject.Awake. Re-applying here makes a newly loaded scene show the
    /// current background, and it also saves the active flags again.
    /// </summary>
    public static void SetBackgroundObject(BackgroundGameObject backgroundObject)
    {
        BackgroundManager.currentBackgroundObject = backgroundObject;
        BackgroundManager.ApplyBackground(BackgroundManager.CurrentBackground);
    }
}
