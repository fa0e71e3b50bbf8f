/*
 * Models one downloadable picture package, built from a JSON catalog entry, filled in by XML
 * serialization, or created locally from a name and type. The JSON path reads the package fields,
 * then _updatePicturesList fills one slot per Size, takes each picture's status, rotation and best
 * time from Content, and overlays entries from the "images" array. Two cached values sit on top:
 * _availableSize with _availablePictures (-1 means stale, rebuilt by UpdatePicturesAvailability)
 * and _presetCoverIndex (-1 means unresolved). Update resets both caches when newer data arrives,
 * and UpdateStatus derives Status from the files on disk and from DateFrame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SimpleJSON;
using SmartLocalization;
using UnityEngine;


namespace DLC
{
    public class PictureSet
    {
        /// <summary>
        /// Leaves fields at their initializers, so Pictures stays null until it is assigned, for
        /// example by XML deserialization, and it must be set before availability is computed.
        /// </summary>
        public PictureSet()
        {
            UpdatePurchaseStatus();
        }

        /// <summary>
        /// Size is still zero here, so Pictures starts as an empty array and grows only through
        /// AppendPicture.
        /// </summary>
        public PictureSet(string name, PictureSetType setType)
        {
            Alias = name;
            Name = name;
            Pictures = new Picture[Size];
            SetType = setType;
            _couldBePurchased = false;
        }

        /// <summary>
        /// Reads Alias, _itemID and Size before building the picture list, because
        /// _updatePicturesList uses all three: Size for the array length, Alias for each picture,
        /// and IsPaid for the default free flag.
        /// </summary>
        public PictureSet(JSONNode node)
        {
            Availability = node["availability"].AsBool;
            Alias = node["package_id"];
            Name = node["name"];
            Description = node["description"];
            _itemID = node["item_id"];
            _ribbonID = node["ribbon_id"];
            Size = node["size"].AsInt;
            Autoload = node["autoload"].AsBool;
            SetType = PictureSetType.REGULAR;
            Status = PictureSetStatus.NOT_DOWNLOADED;
            Version = node["version"].AsInt;
            DateFrame = new DateFrame(node["timeframe"]);
            SuppressStatusPaid = node["suppress_paid_status"].AsBool;

            // Looks for the text "promoted" anywhere in the serialized node, not only as a key;
            // when it is absent, IsPromoted is false.
            if (node.ToString().Contains("promoted"))
                IsPromoted = node["promoted"].AsBool;
            else
                IsPromoted = false;

            HideLocked = node["hide_locked"].AsBool;
            ShowLockIcon = node["show_lock_icon"].AsBool;

            _updatePicturesList(node["images"]);

            CoverIndex = node["cover_index"].AsInt;
            CoverIndexIsRandomized = node["cover_index_is_randomized"].AsBool;

            UpdatePurchaseStatus();
        }

        public int Version = 0;
        public int CoverIndex = 0;
        public bool CoverIndexIsRandomized = false;

        [XmlAttribute]
        public string Alias;
        public string Name;

        [XmlElement("DateFrame")]
        public DateFrame DateFrame = new DateFrame();
    
        public string Description = string.Empty;
        [XmlElement]
        public string _ribbonID = string.Empty;
        [XmlElement]
        public string _itemID = string.Empty;
        public PictureSetStatus Status;
        public PictureSetType SetType;



        [XmlAttribute]
        public int Size;
        [XmlAttribute]
        public bool Autoload;
        /// <summary>
        /// -1 marks the cached availability as stale; AvailableSize and GetAvailablePicture rebuild
        /// it on their next read.
        /// </summary>
        private int _availableSize = -1;

        public bool Availability = true;
        [XmlAttribute]
        public bool PackageFavorite;
        public bool HideLocked;
        public bool ShowLockIcon;
        public bool SuppressStatusPaid;

        public bool IsPromoted;

        /// <summary>
        /// Counts only free pictures placed from the "images" array, not the default slots.
        /// </summary>
        [XmlAttribute]
        public int _freePictures;
        [XmlAttribute]
        public bool _couldBePurchased = true;

        [XmlArrayItem("Picture")]
        public Picture[] Pictures;

        [XmlIgnore]
        public int AvailableSize
        {
            get
            {
                if (this._availableSize < 0)
                    this.UpdatePicturesAvailability();

                return this._availableSize;
            }
        }

        [XmlIgnore]
        public StoreCoverRibbon CoverRibbon
        {
            get
            {
                return Content.GetStoreCoverRibbon(_ribbonID);
            }
            set
            {
                if (value != null)
                {
                    _ribbonID = value.RibbonID;
                }
                else
                {
                    _ribbonID = string.Empty;
                }
            }
        }

        [XmlIgnore]
        public TradingItem TradingItem
        {
            get
            {
                return Content.GetTradingItemByItemID(_itemID);
            }
            set
            {
                if (value != null)
                {
                    _itemID = value.ItemID;
                }
                else
                {
                    _itemID = string.Empty;
                }
            }
        }

        [XmlIgnore]
        public bool IsPaid
        {
            get
            {
                return !string.IsNullOrEmpty(_itemID);
            }
        }

        [XmlIgnore]
        public string ProductID
        {
            get
            {
                if (TradingItem != null)
                {
                    return TradingItem.ProductID;
                }
                return null;
            }
        }

        /// <summary>
        /// Writes the id directly with no Content lookup, unlike the TradingItem setter, which
        /// stores the id of the item it is given.
        /// </summary>
        public void EnforceItemID(string id)
        {
            _itemID = id;
        }


        [XmlIgnore]
        private string archiveName {
            get {
                return Alias + ".zip";
            }
        }

        [XmlIgnore]
        public string Cost
        {
            get
            {
                return string.Empty;
            }
        }



        [XmlIgnore]
        public string ArchivePath
        {
            get
            {
                return FileUtils.CombinePath( URLManager.ArchivesRoot, archiveName );
            }
        }

        public bool isAvailable
        {
            get
            {
                return FilesFound && Status == PictureSetStatus.AVAILABLE;
            }
        }

        /// <summary>
        /// True only when every one of the Size pictures has both its cover and texture file on
        /// disk; the loop stops at the first missing file, and Size 0 gives true.
        /// </summary>
        public bool FilesFound
        {
            get
            {
                bool result = true;

                for(int i = 0; i < Size && result; i++)
                {
                    Picture picture = _getPicture(i);
                    result = result && File.Exists(picture.CoverPath) && File.Exists(picture.TexturePath);
                }

                return result;
            }
        }

        private bool isDownloaded
        {
            get
            {
                return File.Exists(ArchivePath);
            }
        }

        public bool isCoverAvailable
        {
            get
            {
                return File.Exists(CoverPath);
            }
        }

        [XmlIgnore]
        public bool ShouldBeDisplayed
        {
            get
            {
				return Availability && AvailableSize > 0 && (DateFrame.IsActive || ( IsPaid && !_couldBePurchased ));
            }
        }

        [XmlIgnore]
        public bool HasFreePictures
        {
            get{ return _freePictures > 0; }
        }

        [XmlIgnore]
        public bool CouldBeDownloaded
        {
            get{ return Status == PictureSetStatus.NOT_DOWNLOADED || HasFreePictures; }
        }

        [XmlIgnore]
        public bool CouldBePurchased
        {
            get{ return _couldBePurchased;}
        }

        /// <summary>
        /// -1 means not yet resolved; once it is set, the same cover is kept until Update resets
        /// it.
        /// </summary>
        private int _presetCoverIndex = -1;

        /// <summary>
        /// Randomized sets pick an index in [0, Size) and pass it through UpdateCoverIndex.
        /// Otherwise CoverIndex is clamped to [0, Size-1], so with Size 10, 15 gives 9 and -3 gives
        /// 0. With Size 0 the clamp yields -1, the value is recomputed on each read, and CoverPath
        /// returns null.
        /// </summary>
        private int _finalCoverIndex
        {
            get
            {
                if (CoverIndexIsRandomized && _presetCoverIndex == -1)
                {
                    _presetCoverIndex = UnityEngine.Random.Range(0, Size);

                    _presetCoverIndex = UpdateCoverIndex(_presetCoverIndex);
                }
                else if (_presetCoverIndex == -1)
                {
                    _presetCoverIndex = CoverIndex;
                    _presetCoverIndex = Mathf.Max(_presetCoverIndex, 0);
                    _presetCoverIndex = Mathf.Min(_presetCoverIndex, Size - 1);
                }

                return _presetCoverIndex;
            }
        }

        /// <summary>
        /// Runs only when no internet connection is possible. It scans the package's local Covers
        /// folder and parses the number between the last '_' and ".jpg", minus one, so
        /// "cover_5.jpg" gives 4. A file matching the chosen index keeps it; otherwise the last
        /// parsed file's index is used. Online, or with a missing or empty folder, the index is
        /// returned unchanged.
        /// </summary>
        private int UpdateCoverIndex(int currentCoverIndex) {
            int coverIndex = currentCoverIndex;
            if (!InternetStatus.isInternetConnectionPossibleExists()) {
                var folder = FileUtils.CombinePath(Location.Local, "Textures", "Packages",Alias, "Covers");
                if (Directory.Exists(folder)) {
                    foreach (var file in Directory.GetFiles(folder)) {
                        coverIndex = int.Parse(file.Substring(file.LastIndexOf('_') + 1).Split(new string[] { ".jpg" }, StringSplitOptions.None)[0]) - 1;
                        if (coverIndex == currentCoverIndex) {
                            return currentCoverIndex;
                        }
                    }
                }
            }
            return coverIndex;
        }

        [XmlIgnore]
        public string CoverPath
        {
            get
            {
                // Checks the bounds and the slot, so an unresolved index or an empty slot gives
                // null instead of an exception.
                if (Size > this._finalCoverIndex &&
                    this._finalCoverIndex >= 0 &&
                    Pictures[this._finalCoverIndex] != null)
                    return Pictures[this._finalCoverIndex].CoverPath;

                return null;
            }
        }

        [XmlIgnore]
        public string ExternalCoverPath
        {
            get
            {
                // Server-side counterpart of CoverPath for the same resolved cover picture.
                if (Size > this._finalCoverIndex && this._finalCoverIndex >= 0)
                    return Pictures[this._finalCoverIndex].ExternalCoverPath;

                return null;
            }
        }

        [XmlIgnore]
        public string ExternalArchivePath
        {
            get
            {
                // Server location of the same Alias + ".zip" archive whose local copy is at
                // ArchivePath.
                return FileUtils.CombinePath(Location.Server, Alias + ".zip");
            }
        }

        public bool BelongsToSection(StoreSection section)
        {
            return false;
        }

        /// <summary>
        /// Applies only when the incoming Version is strictly higher. Alias, Status, SetType,
        /// PackageFavorite and _couldBePurchased are kept. The Pictures array is taken by reference
        /// from the other set.
        /// </summary>
        public void Update(PictureSet pictureSet)
        {
            if (Version < pictureSet.Version)
            {
                Availability = pictureSet.Availability;
                Name = pictureSet.Name;
                Description = pictureSet.Description;
                // Goes through the properties, so each id is re-resolved: the other set's item is
                // looked up and its id stored, and a null result stores an empty id.
                TradingItem = pictureSet.TradingItem;
                CoverRibbon = pictureSet.CoverRibbon;
                Size = pictureSet.Size;
                Pictures = pictureSet.Pictures;
                Autoload = pictureSet.Autoload;
                DateFrame = pictureSet.DateFrame;
                SuppressStatusPaid = pictureSet.SuppressStatusPaid;

                IsPromoted = pictureSet.IsPromoted;

                HideLocked = pictureSet.HideLocked;
                ShowLockIcon = pictureSet.ShowLockIcon;

                Version = pictureSet.Version;

                CoverIndex = pictureSet.CoverIndex;
                CoverIndexIsRandomized = pictureSet.CoverIndexIsRandomized;

                _freePictures = pictureSet._freePictures;
                // Forces the cover to be resolved again against the new Size and CoverIndex.
                _presetCoverIndex = -1;
                UpdatePicturesAvailability();

                UpdatePurchaseStatus();
            }
        }

        /// <summary>
        /// Unlike Update, this also runs at equal versions and copies only IsStrictlyFree, index by
        /// index, over the shorter of the two arrays.
        /// </summary>
        public void UpdatePictures(PictureSet pictureSet)
        {
            if (Version <= pictureSet.Version)
            {
                for (int i = 0; i < Pictures.Length; i++)
                {
                    if (i < pictureSet.Pictures.Length)
                    {
                        Pictures[i].IsStrictlyFree = pictureSet.Pictures[i].IsStrictlyFree;
                    }
                }
            }
        }

        private void _updatePicturesList(JSONNode node)
        {
            _freePictures = 0;
            Pictures = new Picture[Size];

            // Gives every index a default picture, so slots that the "images" array leaves out
            // still exist; they are free only when the set has no item id.
            for (int i = 0; i < Size; i++)
            {
                Pictures[i] = new Picture(Alias, i);
                Pictures[i].IsStrictlyFree = !IsPaid;
                Pictures[i].Status = _UpdatePictureStatus( this.Alias, i);
                Pictures[i].PieceRotation = _UpdatePictureRotation( this.Alias, i);
                Pictures[i].BestTime = _UpdatePictureBestTime(this.Alias, i);
            }

            if (node != null)
            {
                foreach (JSONNode item in node.AsArray)
                {
                    // A malformed entry is skipped and its default slot stays in place.
                    try
                    {
                        // A missing "index" gives -1, which the bounds check below drops; "image"
                        // defaults to the index. For example, {"index":2,"image":7} puts image 7
                        // in slot 2.
                        int indexInSet = string.IsNullOrEmpty(item["index"]) ? -1 : item["index"].AsInt;
                        int imageIndex = string.IsNullOrEmpty(item["image"]) ? indexInSet : item["image"].AsInt;

                        Picture picture = new Picture(Alias, indexInSet, imageIndex);

                        picture.Status = this._UpdatePictureStatus(Alias, indexInSet);
                        picture.PieceRotation = this._UpdatePictureRotation(Alias, indexInSet);
                        picture.BestTime = this._UpdatePictureBestTime(Alias, indexInSet);

                        picture.IsStrictlyFree = item["free"].AsBool || !IsPaid;
                        picture.Description = item["description"];
                        picture.DateFrame = new DateFrame(item["timeframe"]);
                        // Visibility falls back to the main timeframe, and the free timeframe
                        // defaults to Expired when absent.
                        picture.VisibilityDateFrame = item["visibility_timeframe"] != null ? new DateFrame(item["visibility_timeframe"]) : picture.DateFrame;
                        picture.FreeDateFrame = item["free_timeframe"] != null ? new DateFrame(item["free_timeframe"]) : DateFrame.Expired;

                        // Out-of-range entries are dropped, and only entries placed here add to
                        // _freePictures.
                        if (picture.IndexInPictureSet >= 0 && picture.IndexInPictureSet < Size)
                        {
                            Pictures[picture.IndexInPictureSet] = picture;
                            if(picture.IsFree) _freePictures++;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            UpdatePicturesAvailability();
        }

        /// <summary>
        /// Takes over progress from the picture Content already holds for this alias and index, so
        /// rebuilding the set keeps it; if there is none, it starts empty.
        /// </summary>
        private SerializableDictionary<int, PictureStatusState> _UpdatePictureStatus(string Alias, int index) {
            Picture global_picture = Content.GetPictureByAliasAndIndex(Alias, index);
            if (global_picture != null)
                return global_picture.Status;
            else return new SerializableDictionary<int, PictureStatusState>();
        }

        private SerializableDictionary<int, bool> _UpdatePictureRotation(string Alias, int index) {
            Picture global_picture = Content.GetPictureByAliasAndIndex(Alias, index);
            if (global_picture != null && global_picture.PieceRotation != null) return global_picture.PieceRotation;
            else return new SerializableDictionary<int, bool>();
        }

        private SerializableDictionary<int, int> _UpdatePictureBestTime(string Alias, int index) {
            Picture global_picture = Content.GetPictureByAliasAndIndex(Alias, index);
            if (global_picture != null && global_picture.BestTime != null) return global_picture.BestTime;
            else return new SerializableDictionary<int, int>();
        }

        /// <summary>
        /// Copies the first Size entries into an array one longer, so Pictures must hold at least
        /// Size entries. It marks availability stale because the set has grown.
        /// </summary>
        public Picture AppendPicture(Picture picture)
        {
            Picture[] pictures = new Picture[Size + 1];

            for (int i = 0; i < Size; i++)
                pictures[i] = Pictures[i];

            pictures[Size] = picture;

            Pictures = pictures;
            Size = Size + 1;
            _availableSize = -1;

            return picture;
        }

        /// <summary>
        /// A picture whose alias and index are already present is not added; the argument is
        /// returned either way, not the existing entry.
        /// </summary>
        public Picture AddPicture(Picture picture)
        {
            if (GetPictureByAliasAndIndex(picture.PictureSetAlias, picture.IndexInPictureSet) == null)
                return AppendPicture(picture);

            return picture;
        }

        /// <summary>
        /// Linear scan over the first Size slots.
        /// </summary>
        public Picture GetPictureByAliasAndIndex(string alias, int index)
        {
            if (Size > 0)
            {
                int i = 0;

                do
                {
                    Picture picture = _getPicture(i);

                    if (picture.PictureSetAlias == alias && picture.IndexInPictureSet == index )
                        return picture;

                    i++;
                }
                while (i < Size);
            }

            return null;
        }

        private Picture _getPicture(int index)
        {
            if (index >= 0 && index < Pictures.Length)
                return Pictures[index];

            return null;
        }

        /// <summary>
        /// Maps a position among the available pictures to that picture's IndexInPictureSet.
        /// </summary>
        Dictionary<int, int> _availablePictures = new Dictionary<int, int>();
        /// <summary>
        /// Sets that Content does not report as regular use the raw slot index. Regular sets map
        /// through the available list: with pictures 0 to 4 and only 1 and 3 active, the map is
        /// {0:1, 1:3}, so index 1 returns picture 3, and index 2 or higher returns null.
        /// </summary>
        public Picture GetAvailablePicture(int index)
        {
            if (_availableSize < 0)
                UpdatePicturesAvailability();

            if (!Content.IsSetRegular(Alias))
                return _getPicture(index);

            if (index >= 0 && index < _availablePictures.Count)
                return GetPictureByAliasAndIndex(Alias, _availablePictures[index]);

            return null;
        }

        /// <summary>
        /// Reverse lookup: with the map {0:1, 1:3}, 3 gives 1. An index that is not available also
        /// gives 0, the same as the first position.
        /// </summary>
        public int GetPictureIndexInAvailables(int index)
        {
            if (_availablePictures.ContainsValue(index))
            {
                return _availablePictures.FirstOrDefault(x => x.Value == index).Key;
            }

            return 0;
        }

        /// <summary>
        /// Later checks override earlier ones. Files present give AVAILABLE, and the archive check
        /// leaves that alone. Missing files with no archive give NOT_DOWNLOADED. An inactive
        /// DateFrame gives OBSOLETE in every case. Non-regular sets are always AVAILABLE and never
        /// use a random cover.
        /// </summary>
        public void UpdateStatus()
        {
            if (SetType == PictureSetType.REGULAR)
            {
                if (FilesFound)
                    Status = PictureSetStatus.AVAILABLE;

                if (!FilesFound)
                    Status = PictureSetStatus.NOT_UNPACKED;


                if (!isDownloaded)
                {
                    if (Status == PictureSetStatus.UNPACKING
                        || Status == PictureSetStatus.NOT_UNPACKED
                        || Status == PictureSetStatus.NOT_PAID)
                        Status = PictureSetStatus.NOT_DOWNLOADED;
                }

                if (!DateFrame.IsActive)
                    Status = PictureSetStatus.OBSOLETE;
            }
            else
            {
                Status = PictureSetStatus.AVAILABLE;

                CoverIndexIsRandomized = false;
            }
        }

        /// <summary>
        /// A picture counts as available when either its DateFrame or its VisibilityDateFrame is
        /// active; every entry in Pictures must be non-null.
        /// </summary>
        public void UpdatePicturesAvailability()
        {
            _availableSize = 0;
            _availablePictures = new Dictionary<int, int>();

            foreach (var picture in Pictures)
            {
                if (picture.DateFrame.IsActive || picture.VisibilityDateFrame.IsActive)
                {
                    _availablePictures.Add(_availableSize, picture.IndexInPictureSet);
                    ++_availableSize;
                }
            }
        }

        public void UpdatePurchaseStatus()
        {
        }

        public void UpdatePurchaseStatus(bool val)
        {
            _couldBePurchased = val;
        }
    }
}
