using UnityEngine;

using DLC;

public class AssemblePageUIManager : MonoBehaviour
{
	public static AssemblePageUIManager instance;

	private bool toolbarLocked = false;

	private void Awake()
	{
		instance = this;
	}

	private void OnApplicationFocus(bool focus)
	{				
		if(focus && ContentLoader.IsExpired)
		{
			ContentLoader.Fetch();		
		}
	}
	
	private void ChangeToolbarState()
	{
		if(toolbarLocked)
		{
			return;	
		}
		
		BroadcastMessage("AnimateToolbarState"); 
	}
	
	private void CongratulationFinished()
	{
		toolbarLocked = true;
	}
}
