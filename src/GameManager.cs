/*
 * Tracks whether the app is in the menu or in the game, and every change records the previous
 * state. On start, it hides the Android navigation UI and creates the UI manager, the backgrounds
 * and the game timer. When focus returns, it hides the navigation UI again and fetches content if
 * the menu is showing and the content has expired.
 */
using UnityEngine;
using PuzzleGame.Game.UI;
using PuzzleGame.Game.Timer;
using Engine.UI;
using Assets.Scripts.Shared;


public class GameManager : MonoBehaviour
{
    public enum GameManagerState
    {
        NONE, MENU, GAME
    }

    /// <summary>
    /// Starts as MENU, so FetchContent can act before any trigger is called.
    /// </summary>
    private static GameManagerState currentState = GameManagerState.MENU;
    public static GameManagerState previousState;
    public static GameManagerState CurrentState
    {
        get { return currentState;}
        // Setting the same state twice leaves previousState equal to the current state.
        private set 
        {
            previousState = currentState;
            currentState = value;
        }
    }
    private NGUIUIManager uiManager;

    private void Start ()
	{
        HideAndroidSystemUI.DisableNavUI();
        InitUIManager();
        BackgroundManager.Init ();
        InitGameTimer();
    }

    public static void TriggerMenu()
    {
        CurrentState = GameManagerState.MENU;
        NavigationController.PopToRootController();
    }

    public static void TriggerNewGame()
    {
        CurrentState = GameManagerState.GAME;
        // ResetTimer only acts on a STARTED timer, so a stopped one keeps its time here.
        GameTimer.ResetTimer();
    }

    public static void TriggerContinueGame()
    {
        CurrentState = GameManagerState.GAME;
        GameState.isStartedNewGame = false;
    }

    public static void TriggerRestartGame()
    {
        // Order: clear the save, mark a new game, switch state and reset the timer, then rebuild
        // the view stack with a fresh game view.
        SaveGameManager.Reset();
        GameState.isStartedNewGame = true;
        TriggerNewGame();
        NavigationController.PopToRootController();
        NavigationController.pushView(new GameViewController(NGUIUIManager.GetUIRoot()));
    }

    public static void FetchContent()
    {
        if (CurrentState == GameManagerState.MENU && DLC.ContentLoader.IsExpired)
        {
            DLC.ContentLoader.Fetch();
        }
    }

    private void InitUIManager()
	{
        uiManager = gameObject.AddComponent<NGUIUIManager>();
        uiManager.Init();
    }

	private void InitGameTimer()
	{
        // AddComponent runs GameTimer.Awake immediately, which sets the shared instance that Init
        // needs to start its coroutine.
        gameObject.AddComponent<GameTimer>();
        GameTimer.Init();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            HideAndroidSystemUI.DisableNavUI();
            FetchContent();
        }
    }

    private void updateState(GameManagerState state)
    {
        previousState = currentState;
        currentState = state;
    }

    private void OnDestroy() 
	{
       GameTimer.DestroyTimer();
    }
}
