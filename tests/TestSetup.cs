using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Sdk;

// The game's state is static, as in Unity: tests run one at a time, each in an empty world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: EmptyWorld]

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
sealed class EmptyWorld : BeforeAfterTestAttribute
{
	public override void Before(MethodInfo methodUnderTest)
	{
		SceneManager.LoadPending();
		foreach (var go in PlayerLoop.Roots)
			UnityEngine.Object.DestroyImmediate(go);
		// A new process starts in the menu state, unpaid.
		Store.subscription_week.IsPurchasedActive = Store.subscription_month.IsPurchasedActive = Store.subscription_year.IsPurchasedActive = false;
		typeof(GameManager).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, GameManager.GameManagerState.MENU);
	}
}

// Every test run keeps the game's saves, prefs and downloads in a folder of its own.
static class TestSetup
{
	[ModuleInitializer]
	internal static void Init()
	{
		var dir = Path.Combine(Path.GetTempPath(), "puzzle-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PUZZLE_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("PUZZLE_CONTENT_SERVER", "http://127.0.0.1:" + ContentServer.Port + "/");
	}

	internal static string Data(string name)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name));
	}
}
