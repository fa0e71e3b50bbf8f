/*
 * Keeps one instance alive across scene loads and gives static access to the package code stored
 * in SettingsManager under "package_code". Each read and write goes straight to settings, and the
 * code is set to empty when the application quits.
 */
using UnityEngine;

public class PackageCodeKeeper : MonoBehaviour
{
	private static PackageCodeKeeper Instance;
	public static string LastPackageCode {
		get {
			return GetPackageCode ();
		}
		set {
			UpdatePackageCode (value);
		}
	}
	
	void Awake ()
	{
		if (Instance != null && Instance != this) {
			// A duplicate destroys its whole GameObject, not just this component.
			GameObject.Destroy (this.gameObject); 
		} else {
			GameObject.DontDestroyOnLoad (this.gameObject);
			Instance = this;
		}
	}

	private static string GetPackageCode ()
	{
		return SettingsManager.GetString ("package_code");
	}

	private static void UpdatePackageCode (string value)
	{
		SettingsManager.SetString ("package_code", value);
	}

	void OnApplicationQuit ()
	{
		LastPackageCode = string.Empty;
	}
}
