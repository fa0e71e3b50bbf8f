/*
 * Holds the buttons, overlay and result labels that CongratulationViewController fills in and
 * wires up.
 */
using UnityEngine;

public class CongratulationView : MonoBehaviour
{
    public GameObject btnHome, btnRetry, btnNext;
    public GameObject overlay;
    public UILabel labelCurrentTime;
    public UILabel labelBestTime;
    public UILabel labelPieceCount;
	public UILabel labelRotation;

    public CongratulationView()
    {
    }
}
