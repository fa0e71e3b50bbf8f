/*
 * Keeps one audio debug object alive across scene loads and draws a fixed overlay showing the
 * global listener volume and the state of the AudioSource on the assigned sound theme object. The
 * first instance to start is kept, and any later copy destroys itself at once.
 */
using UnityEngine;

public class TestMusic : MonoBehaviour
{
	[SerializeField] private GameObject soundTheme;

	private static TestMusic	instance = null;
	private AudioSource			source;

	private void	Start()
	{
		if (instance == null)
		{
			instance = this;
			this.source = this.soundTheme.GetComponent<AudioSource>();
			DontDestroyOnLoad(gameObject);
		}
		else
			DestroyImmediate(gameObject);
	}

	private void Update()
	{
	}

	private void	OnGUI()
	{
		// Make a background box
		GUI.Box(new Rect(0, 0, 300, 175), string.Empty);

		GUI.Label(new Rect(0, 0, 300, 50), "AudioListener: " + AudioListener.volume);

		GUI.Label(new Rect(0, 25, 300, 50), "isAudioSource: " + (this.source != null));

		// The rows for the source appear only when an AudioSource was found, so a missing
		// component leaves only the first two rows.
		if (this.source != null)
		{
			GUI.Label(new Rect(0, 50, 300, 50), "AudioSource volume: " + this.source.volume + ", mute: " + this.source.mute);
			GUI.Label(new Rect(0, 75, 300, 50), "AudioSource isClip: " + (this.source.clip != null));
			GUI.Label(new Rect(0, 100, 300, 50), "AudioSource isPlaying: " + this.source.isPlaying);
			GUI.Label(new Rect(0, 125, 300, 50), "AudioSource isActiveAndEnabled: " + this.source.isActiveAndEnabled);
			GUI.Label(new Rect(0, 150, 300, 50), "AudioSource isEnabled: " + this.source.enabled);
		}
	}
}
