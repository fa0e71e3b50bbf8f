/*
 * The addresses of content. Picture sets are kept under Location.Local in Textures/Packages, one
 * folder per set alias with its covers in Covers; a set's archive is downloaded there too and
 * unpacks in place. Backgrounds are kept in Textures/Backgrounds the same way. The bundled sets and
 * backgrounds sit in the same layout under the streaming assets, and the catalogue that lists them
 * is a text asset in Resources.
 */
using UnityEngine;

namespace DLC {
    public static class URLManager {
        public const string StartingSetsConfigPath = "Configs/StartingSets";

        private const string contentListFile = "content.json";

        public static string PicturesRoot {
            get { return FileUtils.CombinePath(Location.Local, "Textures", "Packages"); }
        }

        public static string ArchivesRoot {
            get { return PicturesRoot; }
        }

        public static string BackgroundsRoot {
            get { return FileUtils.CombinePath(Location.Local, "Textures", "Backgrounds"); }
        }

        public static string ExternalContentListURL {
            get { return FileUtils.CombinePath(Location.Server, contentListFile); }
        }

        public static string LocalContentListURL {
            get { return FileUtils.CombinePath(Location.Local, contentListFile); }
        }

        /// <summary>
        /// The server address of a path that the catalogue gives relative to the server.
        /// </summary>
        public static string AddPrefix(string path) {
            return FileUtils.CombinePath(Location.Server, path);
        }

        public static string GetPathSound(string trackUrl, string fileName) {
            return FileUtils.CombinePath(Location.Server, trackUrl, fileName);
        }

        /// <summary>
        /// The bundled copy of a picture's cover or image (a file:// address to read it from), or
        /// the place where it is stored.
        /// </summary>
        public static string GetPrepackagedPicturePath(Picture picture, bool isCover, bool isStored) {
            if (isStored) {
                return isCover ? picture.CoverPath : picture.TexturePath;
            }
            string folder = FileUtils.CombinePath(Application.streamingAssetsPath, "Textures", "Packages", picture.PictureSetAlias);
            return "file://" + (isCover ? FileUtils.CombinePath(folder, "Covers", picture.Filename) : FileUtils.CombinePath(folder, picture.Filename));
        }

        /// <summary>
        /// The bundled copy of a background's cover or image (a file:// address), or the place
        /// where it is stored.
        /// </summary>
        public static string GetPrepackagedBackgroundPath(Background background, bool isCover, bool isStored) {
            if (isStored) {
                return isCover ? background.LocalCoverPath : background.LocalBackgroundPath;
            }
            string folder = FileUtils.CombinePath(Application.streamingAssetsPath, "Textures", "Backgrounds");
            return "file://" + (isCover ? FileUtils.CombinePath(folder, "Covers", background.FileName) : FileUtils.CombinePath(folder, background.FileName));
        }
    }
}
