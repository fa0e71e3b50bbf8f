// Stand-in for the AdSDK ads-and-analytics service. No ads are loaded or shown: each call prints
// what it was asked. It keeps the counters the game reads: conversions (the app's launches, kept in
// PlayerPrefs) and session (puzzles finished in this run, counted by the game).
using UnityEngine;

public class AdSDK
{
	public enum AdState
	{
		NotLoaded,
		NoFill
	}

	const string ConversionsKey = "AdSDK.conversions";

	public static readonly AdSDK instance = new AdSDK ();

	public static AdState stateVideo = AdState.NotLoaded;

	public int conversions;
	public int session;

	AdSDK ()
	{
		conversions = PlayerPrefs.GetInt (ConversionsKey, 0) + 1;
		PlayerPrefs.SetInt (ConversionsKey, conversions);
	}

	public static void SendEvent (string name)
	{
		Debug.Log ("AdSDK: event " + name);
	}

	public static void SendCrash (string message, string stackTrace)
	{
		Debug.Log ("AdSDK: crash " + message + "\n" + stackTrace);
	}

	public static void PreloadVideoAd ()
	{
		stateVideo = AdState.NoFill;
		Debug.Log ("AdSDK: no video ad to preload");
	}

	public static void PreloadInterstitialAd ()
	{
		Debug.Log ("AdSDK: no interstitial ad to preload");
	}

	public static void ShowInterstitialAd ()
	{
		Debug.Log ("AdSDK: no interstitial ad to show");
	}

	public static void SetSideBannerVisible (bool visible)
	{
		Debug.Log ("AdSDK: side banner " + (visible ? "shown" : "hidden") + " (no ad)");
	}

	// The width in screen pixels that the side banner takes; with no ad there is none.
	public static int GetWidthSideBanner ()
	{
		return 0;
	}
}
