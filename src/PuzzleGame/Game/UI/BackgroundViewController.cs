/*
 * Navigation controller for the background picker. It does not create a view; instead it calls
 * Init on the BackgroundView it is given, and back navigation pops it.
 */
using UnityEngine;
using Engine.UI;

namespace PuzzleGame.Game.UI
{
    public class BackgroundViewController : ViewControllerBase
    {
        private BackgroundView backgroundView;

        public BackgroundViewController(UIRoot uiRoot, BackgroundView backgroundView)
        {
            m_uiRoot = uiRoot;
            // Init returns at once after its first run, so constructing this again on each
            // OnEnable does not rebuild the list.
            backgroundView.Init();
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();

        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
        }

        private void onBtnCloseClick(GameObject sender)
        {

        }
    }
}
