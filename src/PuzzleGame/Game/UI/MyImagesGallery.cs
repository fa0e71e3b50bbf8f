using System.IO;
using DLC;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    /// <summary>
    /// The My Images pack: pictures that the player takes with the camera or picks from the gallery.
    /// Each one is stored with its cover in the app's data folder, where a picture of the pack with
    /// the next index looks for them, and the pack is kept in the catalogue with the player's
    /// progress on its pictures.
    /// </summary>
    public class MyImagesGallery
    {
        public const string MyImagesAlias = "MyImages";
        private const int CoverWidth = 256;

        public static readonly MyImagesGallery Instance = new MyImagesGallery();

        public static int length
        {
            get { return Content.MyImages == null ? 0 : Content.MyImages.Size; }
        }

        /// <summary>
        /// Builds Content.MyImages from the pictures stored so far, keeping the progress that the
        /// catalogue holds for them.
        /// </summary>
        public static void CreateMyImagesPackage()
        {
            PictureSet stored = Content.GetMyImages(MyImagesAlias);
            PictureSet pack = new PictureSet(MyImagesAlias, PictureSetType.REGULAR);

            for (int index = 0; File.Exists(new PictureFile(MyImagesAlias, index, index).TexturePath); index++)
            {
                Picture picture = stored == null ? null : stored.GetPictureByAliasAndIndex(MyImagesAlias, index);
                if (picture == null)
                {
                    picture = new Picture(MyImagesAlias, index);
                    picture.IsStrictlyFree = true;
                }
                pack.AddPicture(picture);
            }

            pack.UpdatePicturesAvailability();
            Content.MyImages = pack;
            Content.MyImagesSets[MyImagesAlias] = pack;
        }

        public void OnOpenCameraButton(GameObject view)
        {
            MobileKit.OpenImagePicker(MobileKitAction.Camera, MobileKitImageFormat.Cropped, path => OnImagePicked(path, view));
        }

        public void OnOpenImageGalleryButton(GameObject view)
        {
            MobileKit.OpenImagePicker(MobileKitAction.Gallery, MobileKitImageFormat.Cropped, path => OnImagePicked(path, view));
        }

        /// <summary>
        /// Stores the picked picture and a smaller copy as its cover, adds it to the pack and, while
        /// the view that asked is still there, shows the pack again.
        /// </summary>
        private void OnImagePicked(string path, GameObject view)
        {
            int index = length;
            PictureFile file = new PictureFile(MyImagesAlias, index, index);

            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));

            Directory.CreateDirectory(Path.GetDirectoryName(file.CoverPath));
            File.WriteAllBytes(file.TexturePath, texture.EncodeToJPG());
            TextureScale.Bilinear(texture, CoverWidth, CoverWidth * texture.height / texture.width);
            File.WriteAllBytes(file.CoverPath, texture.EncodeToJPG());
            FileUtils.SetNoBackupFlag(file.TexturePath);
            FileUtils.SetNoBackupFlag(file.CoverPath);

            PackagesBuilder.Instance.addImageToMyImagesPackage(index, file.CoverPath);
            ContentLoader.Save();

            if (view != null)
            {
                OwnPuzzleViewController.Instance.BuildPictureSet(Content.MyImages);
            }
        }
    }
}
