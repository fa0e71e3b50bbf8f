/*
 * A single picture tile in the pages grid. It shows the picture's cover and a badge for recorded
 * best times. On click it opens a game-settings pop-up or, for the user's own images without a
 * subscription, a subscribe screen. Init must run first, because CoverPath, Dispose and the click
 * handler read the fields it sets.
 */
using DLC;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace PuzzleGame.Game.UI 
{
    public class PageItem : MonoBehaviour, IHaveTexture
    {
        UITexture texture;
        Picture picture;
        public PictureSet set;
        public bool click;
        public UILabel label;
        public UISprite sprite;
        public GameObject achiev;

        #region IHaveTexture implementation
        
        /// <summary>
        /// Reads the picture set by Init, so it throws before Init or after Dispose.
        /// </summary>
        public string CoverPath 
        {
            get 
            {
                return picture.CoverPath;
            }
        }
        
        #endregion

        #region PUBLIC API

        public void Init(PictureSet set, Picture picture) 
        {
            texture = GetComponentInChildren<UITexture>();
            this.set = set;
            this.picture = picture;

            // Counts the modes that have a recorded best time. The badge shows the last such mode,
            // because later modes overwrite earlier ones. Example: with four modes and times in
            // modes 0 and 2, the sprite is Artboard_3 and the label is the piece count of mode 2.
            int numAch = 0;
            for(int i = 0; i< GameState.TotalModes; i++) {
                if(picture.GetBestTime(i) >0 )
                {
                    numAch++;
                    achiev.SetActive(true);
                    sprite.spriteName = "Artboard_"+(i+1);
                    label.text = GameState.GetPiecesCount(i).ToString();
                }
            }
            // When the count equals one less than the number of modes, the badge switches to the
            // Artboard_10 sprite and the WIN label.
            if(numAch == GameState.TotalModes -1) {
                sprite.spriteName = "Artboard_10";
                label.text = "WIN";
            }
            initCover();

            UIEventListener.Get(gameObject).onClick = OnPageClick;
        }

        public void UpdateCover() 
        {
            LocalTextureLoader.RequestTexture(this, CoverPath, texture);
        }

        /// <summary>
        /// Clears the texture references before destroying the texture component. The empty catch
        /// absorbs a second call, when texture is already null.
        /// </summary>
        public void Dispose() 
        {
            UIEventListener.Get(gameObject).onClick = null;

            try 
            {
                texture.mainTexture = null;
                texture.material = null;

                NGUITools.Destroy(texture);
                texture = null;

                picture = null;
            }
            catch 
            {

            }
        }

        #endregion

        #region UTILS

        /// <summary>
        /// Loads the cover only if its file already exists; otherwise ContentLoader's cover-ready
        /// event calls UpdateCover later through PagesBuilder.
        /// </summary>
        void initCover() 
        {
            if (File.Exists(CoverPath)) UpdateCover();
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// For Started and Completed sets the pop-up also receives the tile's position in the grid.
        /// For MyImages the same pop-ups open only with subscriptions enabled; otherwise the
        /// subscribe screen is pushed.
        /// </summary>
        void OnPageClick(GameObject sender) 
        {
            if (Content.MyImages == null ||  set.Alias != Content.MyImages.Alias)
            {
                if (set.SetType == PictureSetType.COMPLETED || set.SetType == PictureSetType.STARTED) {
                    Engine.UI.NavigationController.pushViewPopUp(new StartedGameSettingsViewController(set,picture,transform.GetSiblingIndex() ,NGUIUIManager.GetUIRoot()));
                }else{
                    Engine.UI.NavigationController.pushViewPopUp(new StartedGameSettingsViewController(set,picture,NGUIUIManager.GetUIRoot()));
                }
            }
            else
            {
                if(OpenIABStore.Instance.IsSubscribeEnable())
                {
                    if (set.SetType == PictureSetType.COMPLETED || set.SetType == PictureSetType.STARTED) {
                         Engine.UI.NavigationController.pushViewPopUp(new StartedGameSettingsViewController(set,picture,transform.GetSiblingIndex(), NGUIUIManager.GetUIRoot()));
                    }else{
                        Engine.UI.NavigationController.pushViewPopUp(new StartedGameSettingsViewController(set,picture, NGUIUIManager.GetUIRoot()));
                    }
                }else{
                    Engine.UI.NavigationController.pushViewPopUp(new SubscribeViewController(NGUIUIManager.GetUIRoot())); 
                }
            }
        }

        #endregion

        #region IHaveTexture implementation

        public void LocalTextureLoaded(List<UITexture> victims)
        {
        }

        #endregion
    }
}
