/*
 * Shows one picture's cover in a texture. Init loads the cover only if its file already exists.
 * Otherwise the texture stays empty until the builder calls UpdateCover once the file arrives.
 * Dispose clears the texture reference and destroys the item's game object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

using DLC;

namespace PuzzleGame.Game.UI
{
    public class PreviewPackageItem : MonoBehaviour, global::IHaveTexture
    {
        public UITexture packageTexture;

        Picture picture;

        public string CoverPath
        {
            get
            {
                return picture.CoverPath;
            }
        }

        public void Init(Picture picture)
        {
            this.picture = picture;

            initCover();
        }

        public void UpdateCover()
        {
            LocalTextureLoader.RequestTexture(this, picture.CoverPath, packageTexture);
        }

        public void Dispose()
        {
            picture = null;
            packageTexture.mainTexture = null;
            NGUITools.Destroy(gameObject);
            packageTexture = null;
        }

        private void initCover()
        {
            if (File.Exists(picture.CoverPath))
            {
                UpdateCover();
            }
        }

        /// <summary>
        /// Required by IHaveTexture; no action is taken when the texture loads.
        /// </summary>
        public void LocalTextureLoaded(List<UITexture> victims)
        {

        }
    }
}
