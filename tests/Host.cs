using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

// Runs the host program (example/) as a person does: a fresh process, commands on its standard
// input, the screen print and logs read from its standard output.
static class Host
{
	public static string NewDataDir()
	{
		var dir = Path.Combine(Path.GetTempPath(), "puzzle-host-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>How to start the host: a fresh process in the data folder given, offline unless env says otherwise.</summary>
	public static ProcessStartInfo StartInfo(string dataDir, string scene = null, IDictionary<string, string> env = null)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"" + (scene == null ? "" : " " + scene))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		start.Environment["PUZZLE_DATA_DIR"] = dataDir;
		start.Environment["PUZZLE_OFFLINE"] = "1";
		start.Environment.Remove("PUZZLE_PICKED_IMAGE");
		if (env != null)
			foreach (var pair in env)
				start.Environment[pair.Key] = pair.Value;
		return start;
	}

	public static string Run(string dataDir, string commands, string scene = null, IDictionary<string, string> env = null)
	{
		var start = StartInfo(dataDir, scene, env);
		using (var process = Process.Start(start))
		{
			var error = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			if (!process.WaitForExit(120000))
				process.Kill(true);
			return output + error.Result;
		}
	}
}
