// Stand-in for Prime31's P31Prefs: the key-value store beside PlayerPrefs, kept here in
// UnityEngine.PlayerPrefs.
using UnityEngine;

namespace Prime31
{
	public static class P31Prefs
	{
		public static int getInt (string key)
		{
			return PlayerPrefs.GetInt (key, 0);
		}
	}
}
