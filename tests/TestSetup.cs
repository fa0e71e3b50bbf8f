using System;
using System.Collections.Generic;
using System.IO;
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

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
sealed class EmptyWorld : BeforeAfterTestAttribute
{
	public override void Before(MethodInfo methodUnderTest)
	{
		SceneManager.LoadPending();
		foreach (var go in PlayerLoop.Roots)
			UnityEngine.Object.DestroyImmediate(go);
		NavigationController.sharedInstance = null;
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
}
