/*
 * Keeps the catalogue of picture packs saved on disk as XML and refreshes it from a server. It
 * also downloads and unpacks the banners, covers and archives the catalogue lists. Load reads the
 * saved file into Content.Instance, or replaces it with an empty catalogue that is saved at once.
 * Fetch starts a catalogue download; its callback parses the list, queues banners and covers,
 * resumes archives left downloading or unpacking, then saves and raises OnFetchCompleated. Each
 * pack's status moves from DOWNLOADING to NOT_UNPACKED to AVAILABLE, and is saved at most steps so
 * a later fetch can resume the work. The progress-reporting download path tracks one package at a
 * time in static fields.
 */
namespace DLC {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Linq;

    using DLC.Downloader;
    using DLC.Marshalling;

    public class ContentLoader  {
        /// <summary>
        /// Created lazily by Instance; nearly all state is static, so the instance only carries the
        /// catalogue fetch and its callback.
        /// </summary>
        private static ContentLoader _instance = null;

        public delegate void CallbackContentListFetched(bool isCompleted);
        /// <summary>
        /// Raised only after a successful catalogue fetch, so it always receives true; a failed
        /// download never raises it.
        /// </summary>
        public static event CallbackContentListFetched OnFetchCompleated;
 
        /// <summary>
        /// Receives the local path of a cover once it is on disk, whether it was just downloaded or
        /// was already there.
        /// </summary>
        public static Action<string> OnCoverReady = null;

        private static OpenIABEventListener storeEventHandler = null;



        /// <summary>
        /// Set by Fetch and cleared first thing in OnJSONDownloaded, so repeated Fetch calls while
        /// the list is downloading start nothing.
        /// </summary>
        private static bool _fetchRequested = false;
        private static bool _initialized = false;

        /// <summary>
        /// Starts 25 hours in the past, so IsExpired is true until the first successful fetch.
        /// </summary>
        private static DateTime _lastUpdated = DateTime.Now.AddDays(-1).AddHours(-1);

        /// <summary>
        /// This field and the next hold the single package started through the progress-reporting
        /// RequestArchive; a second call replaces both. The finish handlers act on the set of the
        /// finished task, and call onPackageReady only for the latest.
        /// </summary>
        private static Action onPackageReady = null;
        private static PictureSet downloadingPackage = null;



        private Content fetchedUpdate = new Content();

        public static bool IsFetching {
            get {
                return _fetchRequested;
            }
        }

        /// <summary>
        /// Creating the instance also calls Load, which replaces Content.Instance with the saved
        /// catalogue.
        /// </summary>
        public static ContentLoader Instance {
            get  {
                if (_instance == null) {
                    _instance = new ContentLoader();

                    Load();
                }

                return _instance;
            }
        }

        [XmlIgnore]
        public static bool IsExpired {
            get {
                // Example: updated at 23:30 yesterday and checked at 00:10 gives 00:30 > 00:10 for
                // the first test and yesterday + 1 day = today for the second, so the catalogue is
                // not expired yet.
                return _lastUpdated.AddHours(1) < DateTime.Now || _lastUpdated.Date.AddDays(1) < DateTime.Now.Date;
            }
        }


        /// <summary>
        /// Loads only on the first Init call; Instance loads on its own first use, separately from
        /// this flag.
        /// </summary>
        public static void Init() {
            if (!_initialized) {
                _initialized = true;
                Load();
            }
        }

        private static string GetStoragePath() {
            return FileUtils.CombinePath(Location.Local, "Content_v2.xml");
        }

        /// <summary>
        /// FileMode.Create truncates any earlier file, so the whole catalogue is rewritten each
        /// time.
        /// </summary>
        public static void Save() {
            string path = GetStoragePath();
            XmlSerializer serializer = new XmlSerializer(typeof(Content));
            using (Stream file = new FileStream(path, FileMode.Create)) {
                serializer.Serialize(new XmlTextWriter(file, System.Text.Encoding.UTF8) { Formatting = Formatting.Indented }, Content.Instance);
            }
        }

        /// <summary>
        /// An unreadable or corrupt file is replaced by an empty catalogue that is saved over it,
        /// so the next start begins empty instead of failing again.
        /// </summary>
        public static void Load() {
            string path = GetStoragePath();

            if (System.IO.File.Exists(path)) {
                XmlSerializer reader = new XmlSerializer(typeof(Content));
                Stream file = new FileStream(path, FileMode.Open);

                try {
                    Content.Instance = reader.Deserialize(file) as Content;
                    file.Close();

                } catch (Exception ex) {
                    UnityEngine.Debug.LogWarning(ex);
                    file.Close();
                    Content.Instance = new Content();
                    Save();
                }

            } else {
                Content.Instance = new Content();
                Save();
            }
        }

        public static void Fetch() {
            if (!_fetchRequested) {
                Instance.fetchUpdates();
                _fetchRequested = true;
            }
        }

        private void fetchUpdates() {
            // Removes the previously downloaded list so the new download starts with no file at
            // the local path.
            if (System.IO.File.Exists(URLManager.LocalContentListURL)) {
                System.IO.File.Delete(URLManager.LocalContentListURL);
            }
            MonoDownloader.Instance.StartDownload(URLManager.ExternalContentListURL, URLManager.LocalContentListURL, OnJSONDownloaded);
        }


        /// <summary>
        /// On failure only the fetch flag is cleared; nothing is parsed, saved or raised.
        /// </summary>
        private void OnJSONDownloaded(DownloaderTask task) {
            _fetchRequested = false;

            if (task.IsSuccesfull) {
                string respons = task.Request.text;
                if (Content.Instance == null) {
                    Content.Instance = new Content();
                }
                // The parser receives the current catalogue, and its result becomes the new
                // Content.Instance.
                Content.Instance = ContentStoreParser.Parse(respons, Content.Instance);
                RequestAllBanners(Content.Instance.StoreBanners.Values.ToList());
                RequestAllPictureSetsCovers();
                RequestPromotedSetsCovers();
                RequestPromotedSetsMainCovers();
                // Sets still DOWNLOADING are requested again, and sets saved as NOT_UNPACKED or
                // UNPACKING are unpacked again, which resumes work cut off by a restart.
                foreach (PictureSet pictureSet in Content.Regular.Values) {
                    if (pictureSet.Status == PictureSetStatus.DOWNLOADING) {
                        RequestArchive(pictureSet);
                    }
                    if (pictureSet.Status == PictureSetStatus.NOT_UNPACKED ||
                            pictureSet.Status == PictureSetStatus.UNPACKING) {
                        unpackArchive(pictureSet);
                    }
                }

                if (MusicPlayer.Instance != null && MusicPlayer.Instance.NeedUpdateMusic)
                    MusicPlayer.Instance.LoadMusic();

                BackgroundManager.DownloadBackgroundsPack();

                // Resets the time that IsExpired measures from.
                _lastUpdated = DateTime.Now;
                Save();

                if (OnFetchCompleated != null) {
                    OnFetchCompleated(task.IsSuccesfull);
                }
            }
        }
        #region download in game data
        /// <summary>
        /// Banner images are stored under Location.Local by their ImageURL and downloaded only when
        /// missing, with no completion callback.
        /// </summary>
        private static void RequestAllBanners(List<StoreBanner> bannersList) {
            foreach (StoreBanner storeBanner in bannersList) {
                string covePath = FileUtils.CombinePath(Location.Local, storeBanner.ImageURL);
                if (!System.IO.File.Exists(covePath)) {
                    MonoDownloader.Instance.StartDownload(storeBanner.FullImageURL, covePath, null);
                }
            }
        }

        private static void RequestPromotedSetsCovers() {
            foreach (PictureSet pictureSet in Content.Regular.Values) {
                if (!pictureSet.isCoverAvailable) {
                    if (pictureSet.IsPromoted) {
                        // Walks indices up to Size, so Pictures must hold at least Size entries.
                        for (int i = 0; i < pictureSet.Size; i++) {
                            loadCover(pictureSet.Pictures[i].ExternalCoverPath, pictureSet.Pictures[i].CoverPath);
                        }
                    }
                }
            }
        }

        private static void RequestPromotedSetsMainCovers() {
            foreach (PictureSet pictureSet in Content.Regular.Values) {
                if (!pictureSet.isCoverAvailable) {
                    if (pictureSet.IsPromoted) {
                        loadCover(pictureSet.ExternalCoverPath, pictureSet.CoverPath);
                    }
                }
            }
        }

        private static void RequestAllPictureSetsCovers() {
            foreach (PictureSet pictureSet in Content.Regular.Values) {
                if (!pictureSet.isCoverAvailable) {
                    RequestMainCover(pictureSet);
                }
            }
        }

        /// <summary>
        /// Request Main cover of the picture set. It is smaller.
        /// </summary>
        /// <param name="set"></param>
        public static void RequestMainCover(PictureSet set) {
            loadCover(set.ExternalCoverPath, set.CoverPath);
        }

        /// <summary>
        /// Request Main cover of the picture banner. It is smaller.
        /// </summary>
        /// <param name="banner"></param>
        public static void RequestMainCover(StoreBanner banner) {
            loadCover(banner.FullImageURL, banner.CoverPath);
        }

        /// <summary>
        /// Request All covers for picture Set.
        /// </summary>
        /// <param name="set"></param>
        public static void RequestAllCovers(PictureSet set) {
            // Walks from the last picture to the first, so the downloads are queued in reverse
            // order.
            for (int i = set.Size - 1; i >= 0; i--) {
                loadCover(set.Pictures[i].ExternalCoverPath, set.Pictures[i].CoverPath);
            }
        }

        /// <summary>
        /// A cover already on disk is reported to OnCoverReady at once, in the same call, without
        /// any download.
        /// </summary>
        private static void loadCover(string ExternalCoverPath, string CoverPath) {
            if (!System.IO.File.Exists(CoverPath)) {
                MonoDownloader.Instance.StartDownload(ExternalCoverPath, CoverPath, OnCoverDownloaded);
            }
            else {
                onCoverReady(CoverPath);
            }
        }

        private static void OnCoverDownloaded(DownloaderTask task) {
            // Reports the destination path that was given to the download, once the file is there.
            if (System.IO.File.Exists(task.To)) {
                onCoverReady(task.To);
            }
        }

        private static void onCoverReady(string coverPath) {
            if (OnCoverReady != null) {
                OnCoverReady(coverPath);
            }
        }
        
        #endregion

        #region asssets

        /// <summary>
        /// Requests the archive for the set in background http://stackoverflow.com/questions/10107428/pausing-unity-threads-until-one-of-the-other-threads-has-completed
        /// </summary>
        /// <param name="set"></param>
        private static void RequestArchive(PictureSet set) {
            // The alias is attached only when a task is returned, yet the status becomes
            // DOWNLOADING either way; OnArchiveDownloaded finds the set again through that alias.
            DownloaderTask task = MonoDownloader.Instance.StartDownload(set.ExternalArchivePath, set.ArchivePath, OnArchiveDownloaded);
            if (task != null) {
                task.SetParameter("alias", set.Alias);
            }
            set.Status = PictureSetStatus.DOWNLOADING;
        }

        /// <summary>
        /// Requests the archive for the set by alias
        /// </summary>
        /// <param name="alias"></param>
        public static void RequestArchive(string alias) {
            PictureSet set = Content.GetPictureSet(alias);
            if (set != null) {
                RequestArchive(set);
            }
        }

        /// <summary>
        /// Requests the archive for the set by alias
        /// </summary>
        /// <param name="alias"></param>
        public static DownloaderTask RequestArchive(string alias, Action<float> OnProgressChanges, Action OnPackageReady) {
            onPackageReady = OnPackageReady;
            downloadingPackage = Content.GetPictureSet(alias);
            if (downloadingPackage != null) {
                DownloaderTask task = new DownloaderTask(downloadingPackage.ExternalArchivePath, downloadingPackage.ArchivePath);
                task.OnTaskProgressChanged += OnProgressChanges;
                task.taskFinished += OnPackageDownloaded;
                task.SetParameter("alias", downloadingPackage.Alias);
                downloadingPackage.Status = PictureSetStatus.DOWNLOADING;
                MonoDownloader.Instance.StartDownload(task);

                return task;
            }
            else
                UnityEngine.Debug.LogError("downloadingPackage is null!!!!!!");

            return null;
        }

        private static void OnPackageDownloaded(DownloaderTask downloadedTask) {
            // A failed attempt is left to the downloader, which runs this task again; a set that is
            // no longer in the catalogue is ignored.
            PictureSet downloadedPackage = Content.GetPictureSet(downloadedTask.Parameters["alias"].ToString());
            if (!downloadedTask.IsSuccesfull || downloadedPackage == null) {
                return;
            }
            // Saving NOT_UNPACKED before unzipping lets a later fetch restart the unpack if it is
            // cut off.
            downloadedPackage.Status = PictureSetStatus.NOT_UNPACKED;
            Save();
            if (System.IO.File.Exists(downloadedPackage.ArchivePath)) {
                UnZip.unZipFile(downloadedPackage.ArchivePath, URLManager.ArchivesRoot, downloadedPackage.Alias, OnPackageUnpacked);
            }
            else {
                downloadedPackage.Status = PictureSetStatus.DOWNLOADING;
                // This retry goes through the alias overload, whose handler is
                // OnArchiveDownloaded, so onPackageReady is not called for the retried download.
                RequestArchive(downloadedPackage.Alias);
            }
        }

        private static void OnPackageUnpacked(bool isCompleted, string unpackedAlias) {
            // A failed unpack leaves the set DOWNLOADING, so a later fetch downloads it again.
            PictureSet set = Content.GetPictureSet(unpackedAlias);
            if (set != null) {
                set.Status = isCompleted ? PictureSetStatus.AVAILABLE : PictureSetStatus.DOWNLOADING;
                Save();
            }
            if (isCompleted && onPackageReady != null && downloadingPackage != null && unpackedAlias == downloadingPackage.Alias) {
                onPackageReady();
            }
        }

        private static void OnArchiveDownloaded(DownloaderTask task) {
            // The alias was attached in RequestArchive; a set that is no longer in the catalogue
            // is ignored.
            string alias = task.Parameters["alias"].ToString();
            PictureSet pictureSet = Content.GetPictureSet(alias);

            if (pictureSet != null && task.IsSuccesfull) {
                // Saved before unpacking, so an interrupted unpack is resumed by the next
                // catalogue fetch. A download that failed for good leaves the set DOWNLOADING.
                pictureSet.Status = PictureSetStatus.NOT_UNPACKED;
                Save();
                unpackArchive(pictureSet);
            }
        }

        private static void unpackArchive(PictureSet pictureSet) {
            if (System.IO.File.Exists(pictureSet.ArchivePath)) {
                UnZip.unZipFile(pictureSet.ArchivePath, URLManager.ArchivesRoot, pictureSet.Alias, UnZipCompleted);
            }
            else // резервный вариант если файл удалили пока распаковывали например
            {
                // The retry looks the set up again by alias and goes through the background path,
                // ending in UnZipCompleted.
                pictureSet.Status = PictureSetStatus.DOWNLOADING;
                RequestArchive(pictureSet.Alias);
            }
        }

        private static void UnZipCompleted(bool isCompleted, string alias) {
            PictureSet set = Content.GetPictureSet(alias);

            if (set != null) {
                // A failed unpack leaves the set DOWNLOADING, so a later fetch downloads it again.
                set.Status = isCompleted ? PictureSetStatus.AVAILABLE : PictureSetStatus.DOWNLOADING;
                Save();
            }
        }
        #endregion

        #region public impements

        /// <summary>
        /// Returns the downloader's own progress value rather than one for a particular set; it is
        /// reached through Instance.
        /// </summary>
        public float GetProgress() {
            return MonoDownloader.Instance.Progress;
        }
        #endregion
    }
}
