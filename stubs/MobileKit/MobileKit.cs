// Stand-in for the MobileKit device plugin (camera, gallery and share). The picker hands back the
// file named by the PUZZLE_PICKED_IMAGE environment variable; when it is unset the user cancelled
// and nothing is handed back. Share prints what it was asked to share.
using System;
using UnityEngine;

public enum MobileKitAction
{
	Camera,
	Gallery
}

public enum MobileKitImageFormat
{
	Cropped
}

public static class MobileKit
{
	const string PickedImageVariable = "PUZZLE_PICKED_IMAGE";

	// The device plugin needs no set-up here.
	public static void Init ()
	{
	}

	public static void OpenImagePicker (MobileKitAction action, MobileKitImageFormat format, Action<string> onImagePicked)
	{
		string path = Environment.GetEnvironmentVariable (PickedImageVariable);
		Debug.Log ("MobileKit: " + action + " picker " + (string.IsNullOrEmpty (path) ? "cancelled" : "picked " + path));
		if (!string.IsNullOrEmpty (path) && onImagePicked != null)
			onImagePicked (path);
	}

	public static void Share (string subject, string message, string filePath)
	{
		Debug.Log ("MobileKit: share \"" + subject + "\": " + message + " [" + filePath + "]");
	}
}
