/*
 * Drives the game through the host with scripted commands and checks the settings popup. It covers
 * values kept across two runs that share one data folder, the device language and the language
 * arrows, and the back key closing the popup before it offers to quit. Each host run returns its
 * output with every command echoed as "> command", and the tests cut that output at those echoes
 * to read one screen dump.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// Returns the output from the last echo of the command to the end; if the command was never
	/// echoed, LastIndexOf gives -1 and Substring throws.
	/// </summary>
	static string After(string output, string command)
	{
		return output.Substring(output.LastIndexOf("> " + command));
	}

	[Fact]
	public void SettingsChosenInThePopupHoldAfterARestart()
	{
		string data = Host.NewDataDir();
		// This run only sets the values; the next run, on the same data folder, must read them
		// back.
		Host.Run(data, "wait 4;tap Buttons/Settings;slide SettingsView(Clone)/Panel/Music 0;slide Panel/Sound 0.34;tap Panel/ClockOn;tap Panel/StickingPrev");

		string screen = After(Host.Run(data, "wait 4;tap Buttons/Settings;screen"), "screen");

		// The newline makes the value end at 0, so a line reading value=0.5 would not pass.
		Assert.Contains("Panel/Music [480,530 400x40] value=0\n", screen);
		Assert.Contains("Panel/Music/Icon [395,525 50x50] toggle=off", screen);
		// Slid to 0.34 in the first run, the sound slider reads back as 0.33.
		Assert.Contains("Panel/Sound [480,450 400x40] value=0.33", screen);
		Assert.Contains("Panel/Timer [490,365 300x50] \"Off\"", screen);
		Assert.Contains("Panel/Sticking [490,285 300x50] \"Off\"", screen);
		string prefs = File.ReadAllText(Path.Combine(data, "playerprefs.json"));
		Assert.Contains("\"is_music_enabled\":\"0\"", prefs);
		// Music at 0 is stored as disabled, while sound, left above 0, stays enabled.
		Assert.Contains("\"is_sound_enabled\":\"1\"", prefs);
	}

	[Fact]
	public void TheDeviceLanguageLeadsAndTheArrowsRelabelThePopupAndTheOtherScreens()
	{
		var russian = new Dictionary<string, string> { { "LANG", "ru_RU.UTF-8" }, { "LC_ALL", "ru_RU.UTF-8" } };
		string output = Host.Run(Host.NewDataDir(), "wait 4;tap Buttons/Settings;screen;tap Panel/LanguagePrev;screen;tap Panel/Close;tap Buttons/Shop;screen", env: russian);

		int tap = output.IndexOf("> tap Panel/LanguagePrev");
		// Everything before the arrow tap holds the Russian dump; everything from it on holds the
		// Spanish one.
		string russianPopup = output.Substring(0, tap), spanishPopup = output.Substring(tap);
		Assert.Contains("\"РУССКИЙ\"", russianPopup);
		Assert.Contains("Panel/Timer [490,365 300x50] \"Вкл.\"", russianPopup);
		Assert.Contains("\"ESPAÑOL\"", spanishPopup);
		Assert.Contains("Panel/Timer [490,365 300x50] \"Activado\"", spanishPopup);
		// The shop opens after the popup is closed, so the Spanish message shows the choice
		// reaching other screens.
		Assert.Contains("No hay conexión a internet", After(output, "tap Buttons/Shop"));

	}

	[Fact]
	public void TheBackKeyClosesThePopupThenAsksToQuitInTheMenu()
	{
		string output = Host.Run(Host.NewDataDir(), "wait 4;tap Buttons/Settings;key Escape;screen;key Q;screen;tap QuitView(Clone)/Panel/No;key Escape;tap QuitView(Clone)/Panel/Yes");

		// Spans from the first Escape to the Q key, which covers only the dump taken after the
		// popup closed.
		string closed = output.Substring(output.IndexOf("> key Escape"), output.IndexOf("> key Q") - output.IndexOf("> key Escape"));
		Assert.DoesNotContain("SettingsView", closed);
		Assert.DoesNotContain("QuitView", closed);
		Assert.Contains("UI Root/QuitView(Clone)/Panel/Yes", After(output, "key Q"));
		Assert.Contains("Application.Quit", After(output, "tap QuitView(Clone)/Panel/Yes"));
	}
}
