/*
 * Exposes the Camera on this object through a static instance; the last instance to wake replaces
 * earlier ones.
 */
using UnityEngine;


public class ServiceLocator : MonoBehaviour {

	public static ServiceLocator sharedInstance;
	[HideInInspector]
	public Camera MainCamera;

	void Awake() {
		sharedInstance = this;
		MainCamera = GetComponent<Camera>();
	} // Awake

} // ServiceLocator
