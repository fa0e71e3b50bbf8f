/*
 * Holds the overlay object of the loading screen, which LoadingViewController instantiates and
 * reads.
 */
using Engine.UI;
using SmartLocalization;
using UnityEngine;


public class LoadingView : MonoBehaviour {
	public GameObject Overlay;
}
