/*
 * Shows the popup that appears after a puzzle is finished. The constructor instantiates the
 * prefab, formats the current timer value and starts a coroutine that slides the panel in. The
 * coroutine runs on a caller-supplied MonoBehaviour because this controller is not one. The Go
 * button pushes the congratulation popup, and Share sends an analytics event and hands off to
 * GoNextView.StartShare. The back action is empty, so the back key does not dismiss the popup.
 */
using Engine.UI;
using PuzzleGame.Game.Timer;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PuzzleGame.Game.UI {
    public class GoNextViewController : ViewControllerBase {

		string time;
        private GoNextView goNextView;
		public GoNextViewController(UIRoot uiRoot,float direction,MonoBehaviour mono) {
			this.m_uiRoot = uiRoot;
			this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.GO_NEXT_VIEW));
			time = DateHelper.GetTimeStringFromSeconds(GameTimer.currentTime);
			this.goNextView = viewObject.GetComponent<GoNextView>();
			// A plain controller cannot start coroutines, so it borrows the MonoBehaviour passed
			// in.
			mono.StartCoroutine (InitAnim(direction));
		}

		IEnumerator InitAnim(float direction) {
			// The anchor change is deferred by one frame after construction.
			yield return null;
            var widget = goNextView.anim.gameObject.GetComponent<UISprite>();
            // Keeps the relative anchor and shifts its absolute offset by -direction.
            widget.leftAnchor.Set(widget.leftAnchor.relative, widget.leftAnchor.absolute - direction);
            goNextView.anim.from = widget.transform.localPosition; 
			// The target is the current position moved left by the widget width plus direction; a
			// width of 400 and a direction of 50 give 450 units left.
			goNextView.anim.to = widget.transform.localPosition + new Vector3(-1*widget.width - direction, 0, 0);
            // One more frame passes before playing, after the anchor change.
            yield return null;
            goNextView.anim.PlayForward();
		}

        public override void viewWillBackAction() {        
        }

        public override void viewWillAppear() {
            base.viewWillAppear();
            UIEventListener.Get(this.goNextView.btnGo).onClick = onBtnGoClick;
            UIEventListener.Get(this.goNextView.btnShare).onClick = onBtnShareClick;
            // Clears any overlay handler, so taps outside the panel do nothing.
            UIEventListener.Get(this.goNextView.Overlay).onClick = null;
        }

        public override void viewWillDisAppear() {
            base.viewWillDisAppear();
            UIEventListener.Get(this.goNextView.btnGo).onClick = null;
            UIEventListener.Get(this.goNextView.btnShare).onClick = null;
        }

		private void onBtnGoClick(GameObject sender) {
            navigationController.pushViewControllerPopup(new CongratulationViewController(NGUIUIManager.GetUIRoot()));
        }

		private void onBtnShareClick(GameObject sender) {
			AdSDK.SendEvent ("Win_share");
			goNextView.StartShare ();
		}
    }
}
