/*
 * Describes a downloadable background: its fields are read from JSON keys, can be copied from
 * another instance, and are combined into server and local paths for the image and its cover.
 * isBackgroundAvailable and isCoverAvailable check the local files on disk each time they are
 * read.
 */
using System.Xml.Serialization;
using System.IO;
using System.Security;
using SimpleJSON;

namespace DLC {
    public class Background {
        public string   Name;
        public string   FileName;
        public string   Url;
        public string   CoverUrl;
        public int      Version;
        public bool     IsActive;
        
        public Background() {}

        public Background(JSONNode node) {
            Name = node["name"];
            FileName = node["filename"];
            Url = node["url_location"];
            CoverUrl = node["cover_url_location"];
            // AsInt converts the version node to an integer.
            Version = node["version"].AsInt;
        }

        /// <summary>
        /// Copies every field except IsActive, so the local active flag is kept.
        /// </summary>
        public void Update(Background background) {
            FileName = background.FileName;
            Name = background.Name;
            Url = background.Url;
            CoverUrl = background.CoverUrl;
            Version = background.Version;
        }

        [XmlIgnore]
        public string ExternalCoverPath {
            // Cover and background share FileName and differ only in the URL segment.
            get { return FileUtils.CombinePath(Location.Server, CoverUrl, FileName); }
        }

        [XmlIgnore] 
        public string ExternalBackgroundPath {
            get { return FileUtils.CombinePath(Location.Server, Url, FileName); }
        }

        [XmlIgnore] 
        public string LocalCoverPath {
            // Covers live in a Covers subfolder, so they do not collide with backgrounds of the
            // same file name.
            get { return FileUtils.CombinePath(URLManager.BackgroundsRoot, "Covers", FileName); }
        }
        
        [XmlIgnore] 
        public string LocalBackgroundPath {
            get { return FileUtils.CombinePath(URLManager.BackgroundsRoot, FileName); }
        }
        
        public bool isBackgroundAvailable {
            get { return File.Exists(LocalBackgroundPath); }
        }
        
        public bool isCoverAvailable {
            get { return File.Exists(LocalCoverPath); }
        }

        public override string ToString() {
            return Name;
        }
    }
}
