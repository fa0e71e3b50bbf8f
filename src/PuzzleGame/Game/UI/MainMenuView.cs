/*
 * Holds the main menu's builders and buttons. Start waits five seconds, then shows an interstitial
 * ad only when conversions is above 3 and even, for example 4 or 6 but not 5.
 */
using Engine.UI;
using PuzzleGame.Game.Timer;
using SmartLocalization;
using System.Collections;
using UnityEngine;
namespace PuzzleGame.Game.UI {
	public class MainMenuView : MonoBehaviour {
		public PackagesBuilder packageBuilder;
		public PagesBuilder pageBuilder;
		public GameObject btnShop,
						btnSettings,
						btnOwnPuzzle,
						btnShop1,
						btnShop2,
						btnShop3;

		IEnumerator Start()
	    {
	       yield return new WaitForSeconds(5f);   
	       if(AdSDK.instance.conversions > 3 && AdSDK.instance.conversions % 2 == 0) {
	           AdSDK.ShowInterstitialAd();     
	       } 
			yield return null;
	    }
	}
}
