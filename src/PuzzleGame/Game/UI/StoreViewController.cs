/*
 * Controls the store screen. The constructor instantiates the store prefab under the given UI
 * root, and viewConstructed initializes the StoreBuilder. Each appearance wires the back and
 * settings buttons and refreshes the package icons, and each disappearance unhooks the buttons.
 * Back pops this controller, and settings opens a popup on top.
 */
using UnityEngine;
using Engine.UI;
using PuzzleGame.Game.UI;

namespace PuzzleGame.Game.UI
{
    public class StoreViewController : ViewControllerBase
    {
        private StoreView storeView;

        public StoreViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_VIEW));
            storeView = viewObject.GetComponent<StoreView>();
        }

        public override void viewWillBackAction()
        {
            navigationController.popViewController();
        }

        public override void viewWillAppear()
        {
            base.viewWillAppear();
            // Handlers are assigned, not added, on each appearance and cleared on disappearance,
            // so a hidden store ignores clicks.
            UIEventListener.Get(storeView.btnBack).onClick = OnBackBtnClick;
            UIEventListener.Get(storeView.btnSettings).onClick = OnSettingsBtnClick;
            //обновляем иконки
            storeView.storeBuilder.UpdateList();
            
        }

        public override void viewWillDisAppear()
        {
            base.viewWillDisAppear();
            UIEventListener.Get(storeView.btnBack).onClick = null;
            UIEventListener.Get(storeView.btnSettings).onClick = null;
        }

        public override void viewConstructed()
        {
            base.viewConstructed();
            // Init guards itself, so a second call does nothing.
            storeView.storeBuilder.Init();
        }



        private void OnSettingsBtnClick(GameObject sender)
        {
            navigationController.pushViewControllerPopup(new SettingsViewController(NGUIUIManager.GetUIRoot()));
        }

        private void OnBackBtnClick(GameObject sender)
        {
            viewWillBackAction();
            
        }
    }
}
