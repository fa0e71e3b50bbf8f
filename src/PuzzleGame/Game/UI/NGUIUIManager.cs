/*
 * A Unity component that sets up the NGUI root, its camera and the shared navigation stack, with a
 * loading screen as the root. On Start it replaces whatever is pushed with the main menu or the
 * game screen, depending on the game state. Init must run before Start and Update, because both
 * use the navigation controller that Init creates. The Escape and Q keys are passed on as the back
 * action.
 */
using Engine.UI;
using UnityEngine;
using SmartLocalization;
using PuzzleGame.Game;

namespace PuzzleGame.Game.UI 
{
	public class NGUIUIManager : MonoBehaviour 
	{
		public static NGUIUIManager sharedInstance;

		[HideInInspector] public UICamera nguiGamera;

		private UIRoot uiRoot;
		private NavigationController navigationController;

		public static NGUIUIManager inst;

        /// <summary>
        /// On the first read it stores the device culture's language code if the localization
        /// library supports it, otherwise "en". After that it returns the stored value.
        /// </summary>
        public static string CurrentLanguage 
        {
            get 
            {
                if (!SettingsManager.HasKey("current_language"))
                {
                    SmartCultureInfo deviceLang = LanguageManager.Instance.GetDeviceCultureIfSupported();

                    if (deviceLang == null || !LanguageManager.Instance.IsCultureSupported(deviceLang))
                    {
                        SettingsManager.SetString("current_language", "en");//DEFAULT LANGUAGE
                    }
                    else
                    {
                        SettingsManager.SetString("current_language", deviceLang.languageCode);
                    }
                }

                return SettingsManager.GetString("current_language");
            }
            set 
            {
                SettingsManager.SetString("current_language", value);
            }
        }

		void Start() 
        {

            // In any other state nothing is pushed and the loading root stays visible.
            if (GameManager.CurrentState == GameManager.GameManagerState.MENU)
            {
                GameManager.TriggerMenu();
                NavigationController.PopToRootController();
                NavigationController.pushView(new MainMenuViewController(GetUIRoot()));
            }
            else if (GameManager.CurrentState == GameManager.GameManagerState.GAME)
            {
                GameManager.TriggerNewGame();
                NavigationController.PopToRootController();
                NavigationController.pushView(new GameViewController(GetUIRoot()));
            }

		}

        bool isInit;
		
        /// <summary>
        /// Guarded by isInit, so repeated calls keep the first root and the first navigation
        /// controller.
        /// </summary>
        public void Init() 
        {
            if (!isInit) 
            {
                sharedInstance = this;
                uiRoot = FindObjectOfType<UIRoot>().GetComponent<UIRoot>();
                nguiGamera = uiRoot.GetComponentInChildren<UICamera>();
                LanguageManager.Instance.ChangeLanguage(CurrentLanguage);
                LoadingViewController rootViewController = new LoadingViewController(uiRoot);
                navigationController = new NavigationController(rootViewController);
                // The static navigation helpers used across the UI read this assignment.
                NavigationController.sharedInstance = navigationController;
                isInit = true;
            }
		}

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
            {
                navigationController.ProcessBackButton();
            }
        }
		
		/// <summary>
		/// Reads sharedInstance, so it works only after Init.
		/// </summary>
		public static UIRoot GetUIRoot() {
			return sharedInstance.uiRoot;
		}
		
		public static string GetUIRootName() {
			return sharedInstance.uiRoot.gameObject.name;
		}
	}
}
