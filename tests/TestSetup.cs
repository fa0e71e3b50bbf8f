using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game's state is static, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
