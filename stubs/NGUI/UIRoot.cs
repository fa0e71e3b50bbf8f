// Stand-in for NGUI's UIRoot: the top of the user interface. It scales virtual pixels to world
// units so that manualHeight of them span the screen's height: with the orthographic camera of
// size 1 the screen is 2 world units high, so the root's scale is 2 / manualHeight. The scale is
// kept each frame, as the screen may change.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	void Awake()
	{
		UpdateScale();
	}

	void Update()
	{
		UpdateScale();
	}

	void UpdateScale()
	{
		if (manualHeight > 0)
			transform.localScale = Vector3.one * (2f / manualHeight);
	}
}
