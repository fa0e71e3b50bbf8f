/*
 * Creates a view from the QUIT_VIEW prefab under the UI root and keeps its StoreView component.
 * Appear and disappear only call the base class.
 */
using Engine.UI;

using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class PatternViewController : ViewControllerBase
    {
        private StoreView patternView;

        public PatternViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.QUIT_VIEW));
            
            patternView = viewObject.GetComponent<StoreView>();
        }

        /// <summary>
        /// Empty, so the back action neither pops nor changes this controller.
        /// </summary>
        public override void viewWillBackAction()
        {
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
        }
    }
}
