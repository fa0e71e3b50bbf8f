/*
 * Sets up the collapse button's slide tween and flips its arrow sprite, recording which way it now
 * points in isExpanded. It disables the button once the congratulation step arrives.
 */
using UnityEngine;

public class ButtonToolbarStateSwitcherBehaviour : MonoBehaviour {
	
	public UISprite spriteCollapse;
	public bool isExpanded = true;

	private UIButton btnCollapse;
	
	void Start()
	{
		btnCollapse = gameObject.GetComponent<UIButton>();
		
		// The tween starts from the button's position half a second after Start and ends 755 units
		// above that position.
		Invoke("UpdateTweenPosition", 0.5f);
	}
	
	void UpdateTweenPosition()
	{
		TweenPosition tweenPosition = GetComponent<TweenPosition>();
		tweenPosition.from = tweenPosition.cachedTransform.localPosition;
		tweenPosition.to = tweenPosition.from + Vector3.up * 755;
	}
	
	void CongratulationFinished()
	{
		btnCollapse.enabled = false;
	}
	
	public void ChangeTolbarSwitcherSprite()
	{		
		if(spriteCollapse.flip == UIBasicSprite.Flip.Nothing)
		{
			isExpanded = true;
			spriteCollapse.flip = UIBasicSprite.Flip.Vertically;
		}
		else
		{
			isExpanded = false;
			spriteCollapse.flip = UIBasicSprite.Flip.Nothing;
		}	
	}	
}
