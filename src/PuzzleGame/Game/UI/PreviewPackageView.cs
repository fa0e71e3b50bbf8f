/*
 * Holds inspector references for the preview screen: navigation and purchase buttons, an arrow,
 * name and count labels, the scroll view, the item builder, and the downloader.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class PreviewPackageView : MonoBehaviour
    {
        public GameObject btnBack;
        public GameObject btnSettings;
        public GameObject btnDownload;
        public GameObject btnCancel;
        public GameObject btnSubscribe;
        public GameObject arrow;
        public UILabel labelPackageName;
        public UILabel labelPicturesCount;
        public UIScrollView scrollView;
        public PreviewBuilder builder;
        public DownloadPreviewedPackage packageDownloader;
    }
}
