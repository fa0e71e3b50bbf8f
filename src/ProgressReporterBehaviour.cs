/*
 * Fills a sprite bar with a weighted sum of texture preparation progress and piece placement
 * progress. The weights come from the reporting mode, which defaults to cut-and-place.
 */
using UnityEngine;


public enum Mode {CUT_N_PLACE = 1, PLACE};

public class ProgressReporterBehaviour : MonoBehaviour
{
	private float _cuttingWeight;
	private float _placingWeight;
	
	public UI2DSprite reporter;
				
	public Mode ReportingMode { 
		set 
		{
			if(value == Mode.CUT_N_PLACE)
			{
				_cuttingWeight = 0.3f;
				_placingWeight = 0.7f;
			}
			else if(value == Mode.PLACE)
			{
				_cuttingWeight = 0f;
				_placingWeight = 1f;
			}
		}
	}
	
	void Awake()
	{
		ReportingMode = Mode.CUT_N_PLACE;		
	}
		
	public void Refresh(float placingProgress)
	{
		// In CUT_N_PLACE mode, preparation 1 and placing 0.5 give 0.3 + 0.35 = 0.65. In PLACE mode
		// only placing progress counts.
		reporter.fillAmount = _cuttingWeight * TextureWizard.PreparationProgress + _placingWeight * placingProgress;
	}
	
	public void ShowMe()
	{
		gameObject.SetActive(true);
	}
	
	public void HideMe()
	{
		gameObject.SetActive(false);
	}
}
