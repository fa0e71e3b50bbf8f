using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Engine.UI;
using PuzzleGame.Game.UI;
using Xunit;
using Xunit.Sdk;

// The game's state is static, as in Unity: tests run one at a time, each in an empty world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: EmptyWorld]

// Each test starts as a new process would: no object, the game's and the stand-ins' static state as
// a new process holds it, an empty data folder of its own. What the test set outside the game (the
// console, the culture, the game's environment variables) is put back after it.
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
sealed class EmptyWorld : BeforeAfterTestAttribute
{
	TextWriter console;
	CultureInfo culture, uiCulture;
	Dictionary<string, string> environment;

	public override void Before(MethodInfo methodUnderTest)
	{
		foreach (var go in PlayerLoop.AllGameObjects().Where(go => go.transform.parent == null).ToList())
			UnityEngine.Object.DestroyImmediate(go);
		NewProcess.Restore();
		TestSetup.NewDataDir();
		console = Console.Out;
		culture = CultureInfo.CurrentCulture;
		uiCulture = CultureInfo.CurrentUICulture;
		environment = Environment.GetEnvironmentVariables().Keys.Cast<string>().Where(k => k.StartsWith("PUZZLE_")).ToDictionary(k => k, Environment.GetEnvironmentVariable);
	}

	public override void After(MethodInfo methodUnderTest)
	{
		Console.SetOut(console);
		CultureInfo.CurrentCulture = culture;
		CultureInfo.CurrentUICulture = uiCulture;
		foreach (string name in Environment.GetEnvironmentVariables().Keys.Cast<string>().Where(k => k.StartsWith("PUZZLE_")).ToList())
			Environment.SetEnvironmentVariable(name, null);
		foreach (var pair in environment)
			Environment.SetEnvironmentVariable(pair.Key, pair.Value);
	}
}

// The static fields of the game and its stand-ins as a new process holds them before the first
// scene: taken once, before any test, and put back before each. Lists, dictionaries and sets get
// their first items back, and an object that a field holds from the start its first field values.
static class NewProcess
{
	static readonly List<Action> restores = new List<Action>();

	internal static void Take()
	{
		// The generic singletons' instances need nothing: a destroyed component compares null, and
		// the power-up manager keeps no state.
		var types = new[] { typeof(Puzzle).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes());
		foreach (var type in types.Where(t => !t.ContainsGenericParameters))
		{
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsDefined(typeof(ThreadStaticAttribute)))
				{
					object value = field.GetValue(null);
					var contents = Contents(value);
					restores.Add(field.IsInitOnly ? contents : () => { field.SetValue(null, value); contents(); });
				}
		}
	}

	internal static void Restore()
	{
		foreach (var restore in restores)
			restore();
		// The data folder is read from the environment on first use, as each test names its own.
		typeof(Application).GetField("dataDir", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	static Action Contents(object value)
	{
		if (value is IDictionary dictionary)
		{
			var entries = dictionary.Keys.Cast<object>().Select(k => (k, dictionary[k])).ToList();
			return () => { dictionary.Clear(); foreach (var (k, v) in entries) dictionary[k] = v; };
		}
		var type = value?.GetType();
		var clear = type?.GetMethod("Clear", Type.EmptyTypes);
		if (value is IEnumerable items && !(value is Array) && clear != null)
		{
			var add = type.GetMethod("Add") ?? type.GetMethod("Enqueue");
			var first = items.Cast<object>().ToList();
			return () => { clear.Invoke(value, null); foreach (var item in first) add.Invoke(value, new[] { item }); };
		}
		if (type != null && type.IsClass && !(value is Delegate) && (type.Assembly == typeof(Puzzle).Assembly || type.Assembly == typeof(GameObject).Assembly))
		{
			var fields = new List<(FieldInfo, object)>();
			for (var t = type; t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					fields.Add((f, f.GetValue(value)));
			return () => { foreach (var (f, v) in fields) f.SetValue(value, v); };
		}
		return () => { };
	}
}

static class TestSetup
{
	[ModuleInitializer]
	internal static void Init()
	{
		Environment.SetEnvironmentVariable("PUZZLE_CONTENT_SERVER", "http://127.0.0.1:" + ContentServer.Port + "/");
		NewDataDir();
		NewProcess.Take();
	}

	// A data folder of its own for saves, prefs and downloads.
	internal static void NewDataDir()
	{
		Environment.SetEnvironmentVariable("PUZZLE_DATA_DIR", Host.NewDataDir());
	}

	internal static string Data(string name)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name));
	}

	// Runs the game's scenes in this process, as the host does, until the main menu is up.
	internal static void StartToTheMenu()
	{
		SceneManager.BuildScenes = new List<string> { "loading", "start", "toGame", "toMenu" };
		SceneManager.Builder = name => PrefabFormat.LoadScene(Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".scene"));
		SceneManager.LoadScene("loading");
		for (int i = 0; i < 60 && !(NavigationController.sharedInstance?.PeekViewController() is MainMenuViewController); i++)
			PlayerLoop.Run(0.5f);
		PlayerLoop.Run(2f);
	}

	internal static string PathOf(GameObject go)
	{
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	internal static Vector2 ScreenPoint(Vector3 world)
	{
		var p = UnityEngine.Object.FindObjectOfType<UICamera>().GetComponent<Camera>().WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	// Touches the first active object of that name, path or end of a path as the host's tap does,
	// then runs the frames given; the test fails when there is none or it can't be touched.
	internal static void Tap(string path, float seconds = 1f)
	{
		var go = PlayerLoop.AllGameObjects().FirstOrDefault(o => o.activeInHierarchy && (o.name == path || ("/" + PathOf(o)).EndsWith("/" + path)));
		Assert.True(go != null, "no object to tap: " + path);
		Tap(go, seconds);
	}

	internal static void Tap(GameObject go, float seconds = 1f)
	{
		var collider = go.GetComponent<Collider>();
		Assert.True(go.activeInHierarchy && collider != null && collider.enabled, "not tappable: " + PathOf(go));
		Assert.True(UICamera.Press(go, ScreenPoint(collider.bounds.center)), "no UICamera takes the tap on " + PathOf(go));
		PlayerLoop.Frame();
		UICamera.Release();
		PlayerLoop.Run(seconds);
	}
}
