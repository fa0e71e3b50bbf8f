/*
 * Toggles the background hint image on each click and saves the choice. When a puzzle loads, the
 * saved choice is restored. Enable and Disable attach or detach both the click handler and the
 * puzzle-loaded event.
 */
using UnityEngine;

public class ButtonHintBehaviour : MonoBehaviour {
	
	public BackgroundHint hintImage;
	
	private GameObject btnHint;
	private bool isEnabled;
	
	public void Enable()
	{
		UIEventListener.Get(gameObject).onClick = OnStateChanged;	
		Puzzle.OnPuzzleLoaded += PuzzleLoaded;
	}
	
	public void Disable()
	{
		UIEventListener.Get(gameObject).onClick = null;	
		Puzzle.OnPuzzleLoaded -= PuzzleLoaded;
	}

	public void PuzzleLoaded()
	{
		isEnabled = SaveGameManager.state.hintVisible;
		UpdateState();
	}
	
	public void OnStateChanged(GameObject sender)
	{
		isEnabled = !isEnabled;

		SaveGameManager.state.hintVisible = isEnabled;
		SaveGameManager.Save();
		
		UpdateState();
	}
	
	void UpdateState()
	{
		hintImage.ChangeState(isEnabled);
	}
}
