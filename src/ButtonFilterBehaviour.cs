/*
 * Runs the border-piece filter toggle, which can be clicked only while the scroller holds pieces
 * and a border piece is available. Init restores the saved toggle value and refreshes the button.
 * Enable attaches the change listener and Disable drops it. The listener passes the toggle value
 * to the puzzle's piece filter and swaps the icon between its on and off sprites.
 */
using UnityEngine;

public class ButtonFilterBehaviour : MonoBehaviour
{
	private UIToggle toggle;
	private BoxCollider _collider;
	private UIButton _button;

	public bool IsColliderEnabled
	{
		get { return _collider.enabled; }
		// Setting this to true still disables the collider unless both puzzle conditions hold.
		set
		{
			if(value && Puzzle.sharedInstance.IsAnyPieceInScroller() && Puzzle.sharedInstance.IsBorderPieceAvaible())
			{
				_collider.enabled = true;	
			}
			else
			{
				_collider.enabled = false;	
			}
		}
	}
	
	void Awake()
	{
		toggle = gameObject.GetComponent<UIToggle>();
		_collider = GetComponent<BoxCollider>();
		_button = GetComponent<UIButton>();
	}
	
	public void Init()
	{
		toggle.value = SaveGameManager.state.filterEnabled;
		UpdateButtonFilterState();
	}
	
	public void Enable()
	{
		toggle.onChange.Add(new EventDelegate(OnStateChanged));
			
		transform.GetChild(0).GetComponent<UISprite>().spriteName = toggle.value ? "icon_02": "icon_01";
	}
	
	public void Disable()
	{
		toggle.onChange.Clear();
	}
	
	public void OnStateChanged()
	{		
		Puzzle.sharedInstance.pieceFilter.ToggleBorderFilterState(toggle.value);
		transform.GetChild(0).GetComponent<UISprite>().spriteName = toggle.value ? "icon_02": "icon_01";
	}
	
	public void UpdateButtonFilterState()
	{
		if(Puzzle.sharedInstance.IsAnyPieceInScroller() && Puzzle.sharedInstance.IsBorderPieceAvaible())
		{	
			try
			{
				if(!_collider.enabled)
				{
					_collider.enabled = true;
					_button.SetState(UIButtonColor.State.Normal, true);
				}	
			}
			catch(System.Exception e)
			{
				Debug.Log(e);
			}
		}
		else
		{
			// With nothing to filter, the toggle is forced off and the button is shown as
			// disabled.
			if(toggle.value)
			{
				toggle.value = false;
			}
			_collider.enabled = false;
			_button.SetState(UIButtonColor.State.Disabled, true);
		}
	}
}
