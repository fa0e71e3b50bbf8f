/*
 * Runs the download of a previewed picture set in three stages, each started when the one before
 * it finishes. First it freezes the scroll view and table and tweens every item to the world
 * origin. Each finished tween decrements packagesCount, and at zero the progress bar fades in.
 * When the fade ends, the archive request starts, sends progress to the bar and, on completion,
 * marks the package downloaded and raises OnDownloadingFinished two seconds later.
 */
using Analytics;
using DLC;
using DLC.Downloader;
using System;
using System.Collections;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class DownloadPreviewedPackage : MonoBehaviour
    {
        /// <summary>
        /// Raised from the BackToMainMenu coroutine two seconds after the archive request
        /// completes.
        /// </summary>
        public System.Action OnDownloadingFinished;
        public UIProgressBar progresBar;
        public UISprite downloadIcon;
        [HideInInspector]
        public bool isDownloading;
        /// <summary>
        /// True from DonwloadPackage until StartDownloading, i.e. while the tweens and fade run and
        /// no request exists yet.
        /// </summary>
        [HideInInspector]
        public bool isAnimated;
        /// <summary>
        /// Handle of the archive request; null until StartDownloading, and used to stop it on
        /// cancel or destroy.
        /// </summary>
        DownloaderTask currentTask;
        /// <summary>
        /// Count of tweens still running. If the table has no children it starts at zero, no tween
        /// callback fires, and the download never begins.
        /// </summary>
        int packagesCount;
        string pictureSetAlias;
        UIScrollView scroll;
        UITable table;
    
        float tweenSpeed = 0.5f;

        public bool downloaded = false;

        public void DonwloadPackage(UIScrollView scroll, string pictureSetAlias)
        {
            if (isDownloading) return;
            isAnimated = true;
            this.pictureSetAlias = pictureSetAlias;
            this.scroll = scroll;
            scroll.enabled = false;
            if (table == null)
            {
                table = scroll.GetComponentInChildren<UITable>();
            }
            table.enabled = false;
            packagesCount = table.transform.childCount;
            for (int i = 0; i < packagesCount; i++)
            {
                GameObject _package = table.transform.GetChild(i).gameObject;
                // A normalized vector has length 1 unless the position is zero. So an item
                // anywhere else gets 1 - 1 * 0.5 = 0.5 s, and an item at the origin gets 1 s.
                float _weight = 1 - _package.transform.position.normalized.magnitude * tweenSpeed;

                // The first item keeps its border; the borders of all other items fade to clear.
                if (i > 0)
                {
                    TweenColor.Begin(_package.transform.FindChild("SpriteBorder").gameObject, _weight, Color.clear);
                }

                TweenPosition.Begin(_package, _weight, Vector3.zero, true).SetOnFinished(new EventDelegate.Callback(OnTweenFinished));

            }
            // Set after the tweens start, so the early return above blocks any repeat call until
            // StopDownloading clears it.
            isDownloading = true;
        }

        /// <summary>
        /// Undoes what DonwloadPackage froze: hides the bar, stops the delayed finish coroutine,
        /// re-enables scroll and table, and lays the moved items out again.
        /// </summary>
        public void StopDownloading()
        {
            Analytics.MonoSingleton<MonoDownloader>.Instance.StopDownload(currentTask);
            progresBar.GetComponent<AnimatedAlpha>().alpha = 0;
            StopAllCoroutines();
            isDownloading = false;
            isAnimated = false;
            scroll.enabled = true;
            table.enabled = true;
            table.Reposition();
            scroll.ResetPosition();
        }

        void OnTweenFinished()
        {
            packagesCount--;
            if (packagesCount == 0)
            {
                ShowProgressBar();
            }
        }

        void ShowProgressBar()
        {
            TweenAnimatedAlpha.Begin(progresBar.gameObject, 0.5f, 1).SetOnFinished(new EventDelegate.Callback(StartDownloading));
        }

        void StartDownloading()
        {
            isAnimated = false;
            currentTask = ContentLoader.RequestArchive(pictureSetAlias, (progress) =>
            {
                progresBar.value = progress;
            },
            () =>{
                this.downloaded = true;
                this.downloadIcon.spriteName = "marker_02";
                Content.DownloadedPackage = Content.GetPictureSet(pictureSetAlias);
                StartCoroutine(BackToMainMenu());
            });
        }

        IEnumerator BackToMainMenu()
        {
            yield return new WaitForSeconds(2f);
            if (OnDownloadingFinished != null)
                OnDownloadingFinished();
        }

        void OnDestroy()
        {
            if (currentTask != null)
                Analytics.MonoSingleton<MonoDownloader>.Instance.StopDownload(currentTask);
            currentTask = null;
            StopAllCoroutines();
        }

    }
}
