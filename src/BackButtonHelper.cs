/*
 * Keeps one persistent object that maps the Escape or Q key to an action chosen by a shared static
 * state. Other code sets that state through SetCurrentState, which also keeps a reserve state, so
 * closing a dialog box restores the state that was current before it. Loading scene 1 resets the
 * back action to quitting, and loading scene 2 sets it to OPEN_QUIT_DIALOG.
 */
using UnityEngine;

public class BackButtonHelper : MonoBehaviour
{
	private static BackButtonHelper Instance = null;

	public enum BACK_BUTTON_STATE
	{
		NONE,
		EXIT,
		LOAD_PREVIOUSSCENE,
		EXIT_FROM_PACKAGE,
		ClOSE_DIALOGBOX,
		CLOSE_UI_BOX,
		OPEN_QUIT_DIALOG,
		CLOSE_QUIT_DIALOG,
		CLOSE_INTERCEPTOR_PANEL,

	};

	public static bool isBackSceneLoaded=false;
	public static BACK_BUTTON_STATE CurrentState;
	public static BACK_BUTTON_STATE ReserveState;

	/// <summary>
	/// The first instance survives scene loads, and any later copy destroys its whole GameObject,
	/// so only one object polls the key.
	/// </summary>
	void Awake(){
		if (Instance != null && Instance != this) 
		{
			Destroy(this.gameObject);
			
		} 
		else 
		{
			DontDestroyOnLoad(this.gameObject);
			
			Instance = this;         
		}

	}

	public static void SetCurrentState(BACK_BUTTON_STATE State)
	{
		// While a dialog, UI box or interceptor panel state is current, it is not replaced, so the
		// back key still deals with that overlay first. The reserve records only non-overlay
		// states. For example, if the current state is CLOSE_UI_BOX and EXIT is set, the current
		// state stays the same but the reserve becomes EXIT.
		if(CurrentState!=BACK_BUTTON_STATE.ClOSE_DIALOGBOX && CurrentState!=BACK_BUTTON_STATE.CLOSE_UI_BOX &&  CurrentState!=BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL)
		   CurrentState = State;	

		if(State!=BACK_BUTTON_STATE.ClOSE_DIALOGBOX && State!=BACK_BUTTON_STATE.CLOSE_UI_BOX &&  State!=BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL)
			ReserveState=State;	

	}

	void ExitFromApplication()
	{
		Application.Quit();
	}
	
	void CloseRestorePurhases()
	{
	}

	void CloseDialogBox()
	{
		CurrentState=ReserveState;
	}

	void closePackage(){
	}
	// Use this for initialization
	void Start ()
	{
		isBackSceneLoaded = false;

		ReserveState= BACK_BUTTON_STATE.EXIT;
		CurrentState = BACK_BUTTON_STATE.EXIT;
	}
	
	void computeBackButtonEvent()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) ||  Input.GetKeyDown(KeyCode.Q))
		{
			switch (CurrentState) {
			case BACK_BUTTON_STATE.EXIT:
				ExitFromApplication();
				break;
				
			case BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE:
				LoadPreviousScene();
				break;
					
			case BACK_BUTTON_STATE.EXIT_FROM_PACKAGE:
				closePackage();
				break;
				
			case BACK_BUTTON_STATE.ClOSE_DIALOGBOX:
				CloseDialogBox ();
				break;
				
			case BACK_BUTTON_STATE.CLOSE_UI_BOX:
				CloseRestorePurhases ();
				break;

			case BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL:
				
				break;

			case BACK_BUTTON_STATE.OPEN_QUIT_DIALOG:
				LoadPreviousScene();
				break;

			case BACK_BUTTON_STATE.CLOSE_QUIT_DIALOG:
				break;

			default :
				break;
			}
		}
	}
	void LoadPreviousScene(){
	}

	void OnLevelWasLoaded ( int level)
	{
		switch (level) {
		case 1:
			isBackSceneLoaded = false;
			CurrentState=BACK_BUTTON_STATE.EXIT;
			break;		
			
		case 2:
		CurrentState=BACK_BUTTON_STATE.OPEN_QUIT_DIALOG;
				break;

		}
	}
	// Update is called once per frame
	void Update ()
	{
		computeBackButtonEvent();
	}
}
