// Stand-in for Unity's engine services: Debug, Time, Application, Screen, Input and the
// inspector attributes. Settings come from the environment (see README): PUZZLE_DATA_DIR,
// PUZZLE_OFFLINE, PUZZLE_SCREEN.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception e)
		{
			Console.WriteLine("Exception: " + e);
			Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		}

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			string trace = type == LogType.Log ? "" : Environment.StackTrace;
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, trace, type);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		/// <summary>
		/// There is no time scale here, so deltaTime and unscaledDeltaTime give the same frame
		/// length, where Unity scales deltaTime by Time.timeScale.
		/// </summary>
		public static float deltaTime { get { return PlayerLoop.FrameTime; } }
		public static float unscaledDeltaTime { get { return PlayerLoop.FrameTime; } }
		public static float unscaledTime { get; private set; }

		internal static void Advance(float dt)
		{
			time += dt;
			unscaledTime += dt;
		}
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		static string dataDir;

		public static string persistentDataPath
		{
			get
			{
				if (dataDir == null)
				{
					dataDir = Environment.GetEnvironmentVariable("PUZZLE_DATA_DIR");
					if (string.IsNullOrEmpty(dataDir))
						dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-game");
					Directory.CreateDirectory(dataDir);
				}
				return dataDir;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// A fixed value here; Unity returns the identifier set in the player settings.
		/// </summary>
		public static string bundleIdentifier { get { return "com.puzzle.jigsaw"; } }

		public static NetworkReachability internetReachability
		{
			get
			{
				return Environment.GetEnvironmentVariable("PUZZLE_OFFLINE") == "1"
					? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }

		/// <summary>
		/// Only prints the address; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>
		/// Nothing exits here: OnApplicationQuit goes out once and a flag is set, and a later call
		/// only prints.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			if (PlayerLoop.QuitRequested)
				return;
			PlayerLoop.Broadcast("OnApplicationQuit");
			PlayerLoop.QuitRequested = true;
		}

		internal static void RaiseLog(string condition, string trace, LogType type)
		{
			var handler = logMessageReceived;
			if (handler != null)
				handler(condition, trace, type);
		}
	}

	public static class Screen
	{
		static int w, h;

		/// <summary>
		/// Read once: PUZZLE_SCREEN such as "1920x1080" gives 1920 by 1080, else 1280 by 720, where
		/// Unity reports the real display.
		/// </summary>
		static void Read()
		{
			if (w > 0)
				return;
			w = 1280;
			h = 720;
			var size = Environment.GetEnvironmentVariable("PUZZLE_SCREEN");
			var parts = string.IsNullOrEmpty(size) ? new string[0] : size.ToLowerInvariant().Split('x');
			int pw, ph;
			if (parts.Length == 2 && int.TryParse(parts[0], out pw) && int.TryParse(parts[1], out ph) && pw > 0 && ph > 0)
			{
				w = pw;
				h = ph;
			}
		}

		public static int width { get { Read(); return w; } }
		public static int height { get { Read(); return h; } }
		// A phone-like density: the screen's height spans about 4.5 inches.
		public static float dpi { get { return height / 4.5f; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	// The device's input as the host program feeds it: a key or button is "down" for one frame.
	public static class Input
	{
		static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled = true;

		public static bool GetKeyDown(KeyCode key) { return downThisFrame.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return downThisFrame.Contains(KeyCode.Mouse0 + button); }

		/// <summary>The host presses a key or button; it counts as down in the coming frame.</summary>
		public static void Press(KeyCode key)
		{
			downThisFrame.Add(key);
			held.Add(key);
		}

		public static void Release(KeyCode key) { held.Remove(key); }

		internal static void EndFrame()
		{
			foreach (var k in downThisFrame)
				if (k < KeyCode.Mouse0)
					held.Remove(k);
			downThisFrame.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
