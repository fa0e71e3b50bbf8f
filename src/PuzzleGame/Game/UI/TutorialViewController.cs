/*
 * Shows the tutorial screen with an optional close callback. The constructor instantiates the view
 * and hides the rotation sprite when GameState.GetRotation() is false. Appearance wires the
 * overlay, and any overlay tap runs the callback, if one was given, then pops the screen.
 */
using UnityEngine;
using Engine.UI;
using System;
using PuzzleGame.Game.UI;
using PuzzleGame;

namespace PuzzleGame.Game.UI
{
    public class TutorialViewController : ViewControllerBase
    {
        private TutorialView tutorialView;
        private Action OnTutorialClosed;
        public TutorialViewController(Action OnTutorialClosed, UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            this.OnTutorialClosed = OnTutorialClosed;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TUTORIAL_VIEW));
            tutorialView = viewObject.GetComponent<TutorialView>();

            if (GameState.GetRotation() == false) {
                tutorialView.spriteRotation.SetActive (false);
            }
                
        }

        public override void viewWillBackAction()
        {
            // The callback runs before popViewController is called.
            if (OnTutorialClosed != null)
                OnTutorialClosed();
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            UIEventListener.Get(tutorialView.btnOverlay).onClick = OnOverlayClick;
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            // Clearing the handler stops taps on a hidden tutorial from calling the callback
            // again.
            UIEventListener.Get(tutorialView.btnOverlay).onClick = null;
        }

        private void OnOverlayClick(GameObject sender)
        {
            viewWillBackAction();
        }
    }
}
