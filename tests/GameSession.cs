using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

// A person at the host program (example/): commands one after another, each answer read before the
// next is chosen, as the scroller shuffles the pieces anew each game. Offline, in its own data folder.
class GameSession : IDisposable
{
	readonly Process process;

	public GameSession(string dataDir)
	{
		var start = Host.StartInfo(dataDir);
		start.RedirectStandardError = false;
		process = Process.Start(start);
	}

	/// <summary>Runs the commands (split at ';') and returns what they printed.</summary>
	public string Send(string commands)
	{
		const string end = "wait 0";
		process.StandardInput.Write(commands.Replace(";", "\n") + "\n" + end + "\n");
		process.StandardInput.Flush();
		var output = new List<string>();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && line != "> " + end)
			output.Add(line);
		return string.Join("\n", output);
	}

	/// <summary>From the menu to a new game of the first picture (optionally with rotation), tutorial closed.</summary>
	public string StartFirstPicture(bool rotation = false)
	{
		return Send("wait 5;tap PageItem(Clone)" + (rotation ? ";slide Rotation 1" : "") + ";tap Start;wait 5;tap Overlay;screen");
	}

	/// <summary>Each piece's screen rect, by id, as the last screen print shows it, with where it lies.</summary>
	public static Dictionary<int, (string path, int x, int y, int w, int h, bool touchable)> Pieces(string screen)
	{
		var pieces = new Dictionary<int, (string, int, int, int, int, bool)>();
		foreach (Match m in Regex.Matches(screen, @"^([^\n\[]*/piece_(\d+)) \[(-?\d+),(-?\d+) (\d+)x(\d+)\]( \(collider off\))?$", RegexOptions.Multiline))
			pieces[int.Parse(m.Groups[2].Value)] = (m.Groups[1].Value, int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value),
				int.Parse(m.Groups[5].Value), int.Parse(m.Groups[6].Value), !m.Groups[7].Success);
		return pieces;
	}

	// The field of the 4 x 3 mode: cells of 232 px from (26, 12) at 1280x720.
	public static (int x, int y) Cell(int id) { return (26 + 232 * (id % 4) + 116, 12 + 232 * (id / 4) + 116); }

	/// <summary>Scrolls the scroller until the piece can be touched, then drags it to its cell, moved by dx, dy.</summary>
	public string Place(int id, int dx = 0, int dy = 0)
	{
		var screen = Send("screen");
		for (int i = 0; i < 6 && !Pieces(screen)[id].touchable; i++)
		{
			var shown = Pieces(screen).Values.Where(p => p.touchable && p.path.Contains("/Grid/")).ToList();
			bool below = shown.Count == 0 ? Pieces(screen)[id].y < 264 : Pieces(screen)[id].y < shown.Min(p => p.y);
			// A shown piece, or the scroller's empty mask, is the handle a finger scrolls with.
			var piece = below ? shown.OrderBy(p => p.y).FirstOrDefault() : shown.OrderBy(p => p.y).LastOrDefault();
			string handle = shown.Count == 0 ? "ScrollMask 1076" : piece.path + " " + (piece.x + 36);
			screen = Send("drag " + handle + " " + (below ? 700 : 20) + ";screen");
		}
		var cell = Cell(id);
		return Send("drag piece_" + id + " " + (cell.x + dx) + " " + (cell.y + dy) + ";screen");
	}

	public void Dispose()
	{
		process.StandardInput.Close();
		if (!process.WaitForExit(60000))
			process.Kill(true);
		process.Dispose();
	}
}
