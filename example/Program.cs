// The host: plays Unity's part for the game. It builds each scene's root objects from
// Scenes/<name>.scene, runs the frames in virtual time and plays the device from standard input,
// one command a line (see README.md). Output goes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main(string[] args)
	{
		// Unity loads the game's scripts before the first scene: their components are named there.
		System.Reflection.Assembly.Load("PuzzleGame");
		var scenes = Path.Combine(AppContext.BaseDirectory, "Scenes");
		var order = new List<string> { "loading", "start", "toGame", "toMenu" };
		order.AddRange(Directory.GetFiles(scenes, "*.scene").Select(Path.GetFileNameWithoutExtension).Where(n => !order.Contains(n)).OrderBy(n => n));
		SceneManager.BuildScenes = order;
		SceneManager.Builder = name => PrefabFormat.LoadScene(Path.Combine(scenes, name + ".scene"));

		string first = args.Length > 0 ? args[0] : order[0];
		if (!order.Contains(first))
		{
			Console.Error.WriteLine("no scene named " + first + "; scenes: " + string.Join(", ", order));
			return 2;
		}
		SceneManager.LoadScene(first);
		SceneManager.LoadPending();
		PlayerLoop.Run(Device.SettleTime);

		string line;
		while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			try
			{
				Device.Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		if (!PlayerLoop.QuitRequested)
			Application.Quit();
		return 0;
	}
}

// The device: touches, keys, the app's life cycle and the screen print.
static class Device
{
	public static void Run(string line)
	{
		var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		var args = parts.Skip(1).ToArray();
		switch (parts[0])
		{
			case "tap":
				Tap(string.Join(" ", args));
				break;
			case "drag":
				Drag(string.Join(" ", args.Take(args.Length - 2)), Number(args[args.Length - 2]), Number(args[args.Length - 1]));
				break;
			case "slide":
				Slide(string.Join(" ", args.Take(args.Length - 1)), Number(args[args.Length - 1]));
				break;
			case "key":
				Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true));
				PlayerLoop.Run(SettleTime);
				break;
			case "wait":
				PlayerLoop.Run(Number(args[0]));
				break;
			case "pause":
			case "resume":
				PlayerLoop.Broadcast("OnApplicationPause", parts[0] == "pause");
				PlayerLoop.Run(SettleTime);
				break;
			case "focus":
			case "unfocus":
				PlayerLoop.Broadcast("OnApplicationFocus", parts[0] == "focus");
				PlayerLoop.Run(SettleTime);
				break;
			case "screen":
				PrintScreen();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + parts[0] + " (tap, drag, slide, key, wait, pause, resume, focus, unfocus, screen, quit)");
				break;
		}
	}

	// Game time run after each device command, so that what it started can show.
	public const float SettleTime = 1f;

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// The first object in the hierarchy whose name, path, or end of path is the one given.
	static GameObject Find(string name)
	{
		var all = PlayerLoop.AllGameObjects().ToList();
		var match = all.Where(go => Matches(go, name));
		return match.FirstOrDefault(go => go.activeInHierarchy) ?? match.FirstOrDefault();
	}

	// A name or path matches as the hierarchy holds it, or as the screen print shows it ("A/B#2/C").
	static bool Matches(GameObject go, string name)
	{
		string path = PathOf(go, false), shown = PathOf(go);
		return go.name == name || path == name || path.EndsWith("/" + name) || shown == name || shown.EndsWith("/" + name);
	}

	// The object's path; shown: each name that several active siblings share gets its place among them ("#2").
	static string PathOf(GameObject go, bool shown = true)
	{
		var parent = go.transform.parent;
		var name = go.name;
		if (shown && go.activeInHierarchy)
		{
			var kin = (parent == null ? PlayerLoop.AllGameObjects().Where(o => o.transform.parent == null) : parent.Cast<Transform>().Select(t => t.gameObject))
				.Where(o => o.activeInHierarchy && o.name == go.name).ToList();
			if (kin.Count > 1)
				name += "#" + (kin.IndexOf(go) + 1);
		}
		return parent == null ? name : PathOf(parent.gameObject, shown) + "/" + name;
	}

	// The object, if a finger can touch it: active, with an enabled collider.
	static GameObject Touchable(string name)
	{
		var go = Find(name);
		if (go == null)
		{
			Console.WriteLine("no object " + name);
			return null;
		}
		var collider = go.GetComponent<Collider>();
		if (!go.activeInHierarchy || collider == null || !collider.enabled)
		{
			Console.WriteLine("not tappable: " + name);
			return null;
		}
		return go;
	}

	static Camera ScreenCamera
	{
		get
		{
			var ui = UnityEngine.Object.FindObjectOfType<UICamera>();
			return ui != null ? ui.GetComponent<Camera>() : Camera.main;
		}
	}

	static Vector2 ScreenPoint(Vector3 world)
	{
		var cam = ScreenCamera;
		var p = cam != null ? cam.WorldToScreenPoint(world) : world;
		return new Vector2(p.x, p.y);
	}

	static Vector2 CenterOf(GameObject go)
	{
		return ScreenPoint(go.GetComponent<Collider>().bounds.center);
	}

	static void Touch(GameObject go, Vector2 at)
	{
		if (!UICamera.Press(go, at))
			Console.WriteLine("no UICamera takes touches");
	}

	static void Tap(string name)
	{
		var go = Touchable(name);
		if (go == null)
			return;
		Touch(go, CenterOf(go));
		PlayerLoop.Frame();
		UICamera.Release();
		PlayerLoop.Run(SettleTime);
	}

	static void Drag(string name, float x, float y)
	{
		var go = Touchable(name);
		if (go == null)
			return;
		Vector2 from = CenterOf(go), to = new Vector2(x, y);
		Touch(go, from);
		PlayerLoop.Frame();
		const int steps = 10;
		for (int i = 1; i <= steps; i++)
		{
			UICamera.Move(Vector2.Lerp(from, to, i / (float)steps));
			PlayerLoop.Frame();
		}
		UICamera.Release();
		PlayerLoop.Run(SettleTime);
	}

	// Presses the slider's track at the point of the value, as a finger would, and lifts.
	static void Slide(string name, float value)
	{
		var found = Find(name);
		var slider = found == null ? null : found.GetComponentInChildren<UISlider>(true);
		if (slider == null)
		{
			Console.WriteLine("no slider " + name);
			return;
		}
		var track = slider.GetComponent<Collider>() != null ? slider.gameObject
			: slider.GetComponentsInChildren<Collider>(true).Select(c => c.gameObject).FirstOrDefault();
		if (track == null || Touchable(PathOf(track)) == null)
			return;
		var bounds = track.GetComponent<Collider>().bounds;
		float t = slider.isInverted ? 1f - value : value;
		var world = slider.isHorizontal
			? new Vector3(Mathf.Lerp(bounds.min.x, bounds.max.x, t), bounds.center.y, 0f)
			: new Vector3(bounds.center.x, Mathf.Lerp(bounds.min.y, bounds.max.y, t), 0f);
		Touch(track, ScreenPoint(world));
		PlayerLoop.Frame();
		UICamera.Release();
		PlayerLoop.Run(SettleTime);
	}

	// One line per active object with a widget, collider or event listener.
	static void PrintScreen()
	{
		Console.WriteLine("--- screen " + Screen.width + "x" + Screen.height + ", scene " + SceneManager.GetActiveScene().name + " ---");
		foreach (var go in PlayerLoop.AllGameObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			var widget = go.GetComponent<UIWidget>();
			if (widget != null && !widget.enabled)
				widget = null; // a disabled widget is not drawn
			var collider = go.GetComponent<Collider>();
			var filter = go.GetComponent<MeshFilter>();
			var particles = go.GetComponent<ParticleSystem>();
			if (widget == null && collider == null && filter == null && particles == null && go.GetComponent<UIEventListener>() == null)
				continue;
			var line = PathOf(go);
			var rect = RectOf(widget, collider);
			if (rect.HasValue)
				line += string.Format(CultureInfo.InvariantCulture, " [{0:0},{1:0} {2:0}x{3:0}]", rect.Value.x, rect.Value.y, rect.Value.width, rect.Value.height);
			var label = widget as UILabel;
			if (label != null)
				line += " \"" + label.text + "\"";
			var sprite = widget as UISprite;
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
				line += " sprite=" + sprite.spriteName;
			var texture = widget is UITexture || widget is UI2DSprite ? (UIBasicSprite)widget : null;
			if (texture != null && texture.mainTexture != null)
				line += " texture=" + texture.mainTexture.width + "x" + texture.mainTexture.height;
			var toggle = go.GetComponent<UIToggle>();
			if (toggle != null)
				line += " toggle=" + (toggle.value ? "on" : "off");
			var bar = go.GetComponent<UIProgressBar>();
			if (bar != null)
				line += " value=" + bar.value.ToString("0.##", CultureInfo.InvariantCulture);
			if (filter != null)
				line += " " + MeshOf(filter.mesh);
			var meshCollider = collider as MeshCollider;
			if (meshCollider != null && meshCollider.sharedMesh != null)
				line += " colliderMesh=" + meshCollider.sharedMesh.name;
			if (particles != null)
				line += " startSize=" + particles.startSize.ToString("0.##", CultureInfo.InvariantCulture);
			if (collider != null && !collider.enabled)
				line += " (collider off)";
			Console.WriteLine(line);
		}
		foreach (var text in GUI.Texts)
			Console.WriteLine("GUI \"" + text + "\"");
	}

	// A mesh: its name, vertex count (one normal a vertex), triangle count, first normal (a -0 shown as 0)
	// and first triangle.
	static string MeshOf(Mesh mesh)
	{
		var normals = mesh.normals;
		var triangles = Enumerable.Range(0, mesh.subMeshCount).SelectMany(mesh.GetTriangles).ToArray();
		var line = "mesh=" + mesh.name + " vertices=" + normals.Length + " triangles=" + triangles.Length / 3;
		if (normals.Length > 0)
			line += " normal=(" + string.Join(",", new[] { normals[0].x, normals[0].y, normals[0].z }.Select(c => (c + 0f).ToString("0.##", CultureInfo.InvariantCulture))) + ")";
		if (triangles.Length >= 3)
			line += " triangle=" + triangles[0] + "," + triangles[1] + "," + triangles[2];
		return line;
	}

	static Rect? RectOf(UIWidget widget, Collider collider)
	{
		Vector3 min, max;
		if (widget != null)
		{
			var corners = widget.worldCorners;
			min = corners[0];
			max = corners[2];
		}
		else if (collider != null)
		{
			min = collider.bounds.min;
			max = collider.bounds.max;
		}
		else
			return null;
		Vector2 screenMin = ScreenPoint(min), screenMax = ScreenPoint(max);
		return new Rect(Mathf.Min(screenMin.x, screenMax.x), Mathf.Min(screenMin.y, screenMax.y), Mathf.Abs(screenMax.x - screenMin.x), Mathf.Abs(screenMax.y - screenMin.y));
	}
}
