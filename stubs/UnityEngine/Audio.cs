// Stand-in for Unity's audio: AudioClip, AudioSource and AudioListener. Nothing sounds; a source
// keeps its state and a clip "plays" for its length in game time, on a clock that stops while
// AudioListener.pause is set. A clip's length comes from its file's header (WAV, MP3).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>A clip from an audio file's bytes; a format that is not known has length 0.</summary>
		internal static AudioClip Read(byte[] data, string name)
		{
			float length = 0f;
			try
			{
				if (Tag(data, 0) == "RIFF" && Tag(data, 8) == "WAVE")
					length = WavLength(data);
				else
					length = Mp3Length(data);
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException)
			{
				length = 0f;
			}
			return new AudioClip { name = name, length = length };
		}

		static string Tag(byte[] data, int at) { return data.Length >= at + 4 ? Encoding.ASCII.GetString(data, at, 4) : ""; }

		// The "data" chunk's size over the "fmt " chunk's bytes per second.
		static float WavLength(byte[] data)
		{
			int bytesPerSecond = 0;
			for (int at = 12; at + 8 <= data.Length;)
			{
				int size = BitConverter.ToInt32(data, at + 4);
				if (Tag(data, at) == "fmt ")
					bytesPerSecond = BitConverter.ToInt32(data, at + 16);
				else if (Tag(data, at) == "data" && bytesPerSecond > 0)
					return Math.Min(size, data.Length - at - 8) / (float)bytesPerSecond;
				at += 8 + size + (size & 1);
			}
			return 0f;
		}

		static readonly int[] Mpeg1Rates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
		static readonly int[] Mpeg2Rates = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
		static readonly int[] SampleRates = { 44100, 48000, 32000 };

		// Walks the MPEG layer III frames after any ID3v2 tag and adds up their samples.
		static float Mp3Length(byte[] data)
		{
			int at = 0;
			if (Tag(data, 0).StartsWith("ID3") && data.Length > 10)
				at = 10 + (data[6] << 21 | data[7] << 14 | data[8] << 7 | data[9]);
			double seconds = 0;
			while (at + 4 <= data.Length)
			{
				int version = (data[at + 1] >> 3) & 3, layer = (data[at + 1] >> 1) & 3;
				int bitRateIndex = data[at + 2] >> 4, sampleRateIndex = (data[at + 2] >> 2) & 3;
				if (data[at] != 0xFF || (data[at + 1] & 0xE0) != 0xE0 || version == 1 || layer != 1 || bitRateIndex == 0 || bitRateIndex == 15 || sampleRateIndex == 3)
					break;
				bool mpeg1 = version == 3;
				int sampleRate = SampleRates[sampleRateIndex] >> (mpeg1 ? 0 : version == 2 ? 1 : 2);
				int bitRate = (mpeg1 ? Mpeg1Rates : Mpeg2Rates)[bitRateIndex] * 1000;
				int samples = mpeg1 ? 1152 : 576;
				at += samples / 8 * bitRate / sampleRate + ((data[at + 2] >> 1) & 1);
				seconds += samples / (double)sampleRate;
			}
			return (float)seconds;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;

		float startedAt = -1f;
		float oneShotsEnd = -1f;

		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled)
					return false;
				float now = AudioListener.Clock;
				bool main = startedAt >= 0f && clip && (loop || now < startedAt + clip.length);
				return main || now < oneShotsEnd;
			}
		}

		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			startedAt = AudioListener.Clock;
		}

		public void Stop()
		{
			startedAt = -1f;
			oneShotsEnd = -1f;
		}

		public void PlayOneShot(AudioClip shot)
		{
			if (shot && isActiveAndEnabled)
				oneShotsEnd = Math.Max(oneShotsEnd, AudioListener.Clock + shot.length);
		}

		void OnDisable() { Stop(); }

		/// <summary>Plays a clip from a new object at the position, which goes once the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}

	public class AudioListener : Behaviour
	{
		static bool paused;
		static float pausedAt, pausedFor;

		public static float volume = 1f;

		public static bool pause
		{
			get { return paused; }
			set
			{
				if (value == paused)
					return;
				paused = value;
				if (value)
					pausedAt = Time.time;
				else
					pausedFor += Time.time - pausedAt;
			}
		}

		// Game time less the time spent paused: the time that audio has played for.
		internal static float Clock { get { return (paused ? pausedAt : Time.time) - pausedFor; } }
	}
}
