/*
 * Drives a two-state rotation toggle built on an NGUI slider, where a value of exactly 1 means on.
 * Each time ReplacePicture runs, it swaps the two sprites, saves the setting under
 * is_rotation_enabled and updates GameState. The listener added through AddChangeListener is
 * skipped when the call was flagged by SetValue.
 */
using UnityEngine;
using System;

public class RotationSlider : MonoBehaviour {

	public UISprite rotationEnabled;
	public UISprite rotationDisabled;
	public UISlider slider;
	private bool lastSettedValue = false;
	private Action buttonsAction = null;
	private bool isInit = false;
	private bool settedValue = false;

	/// <summary>
	/// Awake runs before isInit is set, so the slider is looked up this time. Later Awake calls
	/// keep the current slider.
	/// </summary>
	private void Init()
	{
		Awake();
		this.isInit = true;
	}

	void Awake()
	{
		if (!this.isInit)
		{
			slider = GetComponent<UISlider>();
		}
	}

	// Use this for initialization
	void Start () {
		slider.onChange.Add(new EventDelegate(ReplacePicture));
	}

	public void AddChangeListener(Action action)
	{
		buttonsAction = action; 
	}

	public void SetValue(bool isEnabled)
	{
		// The flag is raised only when the new state differs from the slider, and ReplacePicture
		// clears it after skipping the listener once.
		if (isEnabled != IsSliderOn)
			this.settedValue = true;
		else
			this.settedValue = false;

		if (isEnabled)
		{
			slider.value = 1;
			lastSettedValue = true;
		}
		else
		{
			slider.value = 0;
			 lastSettedValue = false;
		}
		ReplacePicture();
	}

	public bool GetValue()
	{
		// Returns the flag that SetValue raises and ReplacePicture clears.
		return this.settedValue;
	}

	public bool IsEqualWithSaved
	{
		get{
			// True while the slider still matches the last value passed to SetValue.
			return lastSettedValue == IsSliderOn;
		}
	}

	public void ReplacePicture()
	{
		if(IsSliderOn){
			rotationEnabled.spriteName = "button_on_1";
			rotationDisabled.spriteName = "button_off_1";
			rotationDisabled.flip = UIBasicSprite.Flip.Horizontally;
			rotationEnabled.flip = UIBasicSprite.Flip.Nothing;
			SettingsManager.SetBoolean("is_rotation_enabled", true);
		} else {
			rotationEnabled.spriteName = "button_off_1";
			rotationDisabled.spriteName = "button_on_1";
			rotationDisabled.flip = UIBasicSprite.Flip.Horizontally;
			rotationEnabled.flip = UIBasicSprite.Flip.Nothing;
			SettingsManager.SetBoolean("is_rotation_enabled", false);
		}

		if (!this.settedValue)
		{
			if (this.buttonsAction != null)
				this.buttonsAction();
		}

		this.settedValue = false;

		GameState.SetRotation (IsSliderOn);

	}

	public bool IsSliderOn {
		get {
			return slider.value == 1;}
	}
	
	void OnDestroy()
	{
		// Clears the slider's callbacks so it stops calling into this destroyed component.
		this.slider.onDragFinished = null;
		this.slider.onChange.Clear();
	}
}
