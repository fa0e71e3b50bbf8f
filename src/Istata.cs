/*
 * Persistent singleton that, on start, calls an Android Java class to send an install report
 * asynchronously to url, passing the current Unity activity. Any later copy destroys itself in
 * Awake, so the report is sent once per app run.
 */
using UnityEngine;

public class Istata : MonoBehaviour {
	public string url = "http://203.0.113.10:8085/api/user/add";

	public static Istata Instance = null;

	void Awake() {
		if(Instance != null) {
			DestroyImmediate(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
	}

	void Start () {
		AndroidJavaClass cls_StataSender  = new AndroidJavaClass ("com.elrenor.istata.StataSender");  
		cls_StataSender.CallStatic("SendStataAsync", getCurrentActivity(), url);
	} // Start
	
	static AndroidJavaObject getCurrentActivity() {
		AndroidJavaClass cls_UnityPlayer  = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");

		return cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}


} // Istata
