// Stand-in for AdSDK's Analytics.MonoSingleton<T>: a component of which one instance lives. When
// there is none, Instance finds one in the scene or makes a GameObject for it, kept across scenes.
using UnityEngine;

namespace Analytics
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<T> ();
					if (instance == null) {
						instance = new GameObject (typeof (T).Name).AddComponent<T> ();
						DontDestroyOnLoad (instance.gameObject);
					}
				}
				return instance;
			}
		}
	}
}
