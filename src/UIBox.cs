/*
 * A modal box with one button. On start it sets the back-button state; on close it destroys itself
 * and restores the reserved back-button state.
 */
using System;

using UnityEngine;

public class UIBox : MonoBehaviour
{
	public delegate	void UiBoxButtonClick(string temp);

	[SerializeField] private UIButton            UiBoxButton;
	[SerializeField] private UILabel             ButtonLabel;

	void					Start()
	{
		BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_UI_BOX);
	}

	public void SetupButtonClick(string ButtonText, UiBoxButtonClick OnButtonClick)
	{
		// Each call adds another handler. The callback receives an empty string, and then the box
		// closes.
		UiBoxButton.onClick.Add(new EventDelegate(() =>
		{
		    OnButtonClick(String.Empty);
		    CloseUiBox();
		}));

		ButtonLabel.text = ButtonText;
	}

	public void CloseUiBox()
	{
		Destroy(gameObject);
		BackButtonHelper.CurrentState = BackButtonHelper.ReserveState;
	}
}
