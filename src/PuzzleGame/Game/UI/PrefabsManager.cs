/*
 * Turns each UI feature into the name of its prefab and loads that prefab from the Prefabs/UI
 * folder under Resources. LoadPrefab asks GetPrefabName for the name, joins it to the folder path
 * and loads the asset as a GameObject. The class keeps no state, so every call goes to
 * Resources.Load again. Most names are the feature's words joined without underscores, but a few
 * are not.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    /// <summary>
    /// Loads the prefabs of the views and list items from Resources/Prefabs/UI, one for each feature.
    /// </summary>
    public static class PrefabsManager
    {
        /// <summary>
        /// Every value needs its own case in GetPrefabName. A value without a case gets a null
        /// name, and LoadPrefab then loads from the bare folder path.
        /// </summary>
        public enum PREFABS_FEATURES
        {
            LOADING_VIEW,
            MAIN_MENU_VIEW,
            PACKAGE_ITEM,
            TO_STORE_PACKAGE,
            PAGE_ITEM,
            TO_STORE_PAGE,
            BACKGROUND_ELEMENT,
            STARTED_GAME_SETTINGS_VIEW,
            GAME_VIEW,
            PROGRESS_VIEW,
            TUTORIAL_VIEW,
            CONGRATULATION_VIEW,
            GO_NEXT_VIEW,
            RESTART_VIEW,
            SETTINGS_VIEW,
            QUIT_VIEW,
            RATEUS_VIEW,
            INFO_VIEW,
            YES_NO_POPUP_VIEW,
            UPDATE_VIEW,
            OWN_PUZZLE_VIEW,
            OWN_PUZZLE_BUY_VIEW,
            SUBSCRIBE_VIEW,
            NO_MONEY_VIEW,
            STORE_VIEW,
            STORE_BUNDLE_SECTION,
            STORE_BANNER_SECTION,
            STORE_PACKAGE_ITEM,
            STORE_BANNER_ITEM,
            BNDLE_BUY_POPUP_VIEW,
            COIN_SHOP_VIEW,
            PREVIEW_PACKAGE_VIEW,
            PREVIEW_PACKAGE_ITEM
        }

        public static GameObject LoadPrefab(PREFABS_FEATURES feature)
        {
            // Resources.Load gives null when no asset is at the path, and the as cast gives null
            // when the asset is not a GameObject. A missing or misnamed prefab therefore comes
            // back as null rather than as an exception, and callers have to check for it.
            return Resources.Load("Prefabs/UI/" + GetPrefabName(feature)) as GameObject;
        }

        /// <summary>
        /// The returned name has no folder or extension, because LoadPrefab adds the folder and
        /// Resources paths leave out the extension.
        /// </summary>
        private static string GetPrefabName(PREFABS_FEATURES feature)
        {
            switch (feature)
            {
                case PREFABS_FEATURES.LOADING_VIEW: return "LoadingView";
                case PREFABS_FEATURES.MAIN_MENU_VIEW: return "MainMenuView";
                case PREFABS_FEATURES.PACKAGE_ITEM: return "PackageItem";
                case PREFABS_FEATURES.TO_STORE_PACKAGE: return "ToStorePackage";
                case PREFABS_FEATURES.PAGE_ITEM: return "PageItem";
                case PREFABS_FEATURES.TO_STORE_PAGE: return "ToStorePage";
                case PREFABS_FEATURES.BACKGROUND_ELEMENT: return "BackgroundElement";
                case PREFABS_FEATURES.STARTED_GAME_SETTINGS_VIEW: return "StartedGameSettingsView";
                case PREFABS_FEATURES.GAME_VIEW: return "GameView";
                case PREFABS_FEATURES.PROGRESS_VIEW: return "ProgressView";
                case PREFABS_FEATURES.TUTORIAL_VIEW: return "TutorialView";
                case PREFABS_FEATURES.CONGRATULATION_VIEW: return "CongratulationView";
                case PREFABS_FEATURES.GO_NEXT_VIEW: return "GoNextView";
                case PREFABS_FEATURES.RESTART_VIEW: return "RestartView";
                case PREFABS_FEATURES.SETTINGS_VIEW: return "SettingsView";
                case PREFABS_FEATURES.QUIT_VIEW: return "QuitView";
                case PREFABS_FEATURES.RATEUS_VIEW: return "RateUsView";
                case PREFABS_FEATURES.INFO_VIEW: return "InfoView";
                case PREFABS_FEATURES.YES_NO_POPUP_VIEW: return "YesNoPopupView";
                case PREFABS_FEATURES.UPDATE_VIEW: return "UpdateView";
                case PREFABS_FEATURES.OWN_PUZZLE_VIEW: return "OwnPuzzleView";
                // This asset name is not the feature name in words, so the prefab must be named
                // OwnPuzzleBuyDialogView for this feature to load it.
                case PREFABS_FEATURES.OWN_PUZZLE_BUY_VIEW: return "OwnPuzzleBuyDialogView";
                case PREFABS_FEATURES.SUBSCRIBE_VIEW: return "SubscribeView";
                case PREFABS_FEATURES.NO_MONEY_VIEW: return "NoMoneyView";
                case PREFABS_FEATURES.STORE_VIEW: return "StoreView";
                case PREFABS_FEATURES.STORE_BUNDLE_SECTION: return "StoreBundleSection";
                case PREFABS_FEATURES.STORE_BANNER_SECTION: return "StoreBannerSection";
                case PREFABS_FEATURES.STORE_PACKAGE_ITEM: return "StorePackageItem";
                case PREFABS_FEATURES.STORE_BANNER_ITEM: return "StoreBannerItem";
                // BNDLE_BUY_POPUP_VIEW loads the asset named BundleBuyView, whose name does not
                // follow the value's spelling.
                case PREFABS_FEATURES.BNDLE_BUY_POPUP_VIEW: return "BundleBuyView";
                case PREFABS_FEATURES.COIN_SHOP_VIEW: return "CoinShopView";
                case PREFABS_FEATURES.PREVIEW_PACKAGE_VIEW: return "PreviewPackageView";
                case PREFABS_FEATURES.PREVIEW_PACKAGE_ITEM: return "PreviewPackageItem";
            }
            // This is reached only by a value with no case, such as an int cast to the enum.
            // Joining null to a string adds nothing, so LoadPrefab then asks for the path
            // "Prefabs/UI/" alone.
            return null;
        }
    }
}
