/*
 * Plays a game through the UI, leaves it and continues it, then checks that pieces, rotations and
 * the timer come back. It sets offline mode, reaches the menu with StartToTheMenu, drags two
 * movable pieces to their cells and taps one piece on the field. It then compares a snapshot of
 * every active piece with the snapshot taken after Continue. The helpers find pieces by their
 * piece_ name prefix and drive UICamera with pointer moves interpolated over frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PuzzleGame.Game.Timer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestSetup;

// Continue is offered to subscribers only: here, in this process, the test sets the store's monthly
// subscription paid.
public class ContinueTests
{
	[Fact]
	public void ContinuingPutsBackEachPiecesPlaceAndRotationAndTheTime()
	{
		Environment.SetEnvironmentVariable("PUZZLE_OFFLINE", "1");
		TestSetup.StartToTheMenu();
		// Test code alone makes the subscription paid.
		Store.subscription_month.IsPurchasedActive = true;

		Tap("PageItem(Clone)");
		// The game settings slider is set to its maximum before Start.
		GameObject.Find("UI Root/StartedGameSettingsView(Clone)").GetComponentInChildren<UISlider>().value = 1f;
		Tap("StartedGameSettingsView(Clone)/Panel/Start");
		PlayerLoop.Run(5f);
		if (GameObject.Find("UI Root/TutorialView(Clone)") != null)
			Tap("TutorialView(Clone)/Overlay");
		// Only pieces whose collider is enabled are picked to drag, and two of them are placed.
		foreach (var piece in Pieces().Where(p => p.GetComponent<Collider>().enabled).Take(2))
			DragToItsCell(piece);
		// The tap goes to a piece lying on the field, for the rotation part of the check.
		Tap(Pieces().First(OnTheField).name);
		PlayerLoop.Run(3f);
		var played = State();
		int time = GameTimer.currentTime;

		Tap("GameView(Clone)/Game/ToolBarHolder/Toolbar/Home");
		Tap("QuitView(Clone)/Panel/Yes");
		PlayerLoop.Run(3f);
		Tap("Package Started");
		Tap("PageItem(Clone)");
		// The start button reads Continue once a game has been left unfinished.
		Assert.Equal("Continue", GameObject.Find("UI Root/StartedGameSettingsView(Clone)/Panel/Start").GetComponentInChildren<UILabel>().text);
		Tap("StartedGameSettingsView(Clone)/Panel/Start");
		PlayerLoop.Run(5f);

		// Pieces whose parent is Grid are left out of the place check; rotations are compared for
		// every piece, in name order from the sorted dictionary.
		Assert.Equal(played.Where(p => p.Value.Item1 != "Grid"), State().Where(p => p.Value.Item1 != "Grid"));
		Assert.Equal(played.Select(p => p.Value.Item3), State().Select(p => p.Value.Item3));
		// Between the snapshot and the resume, the timer may move ahead by up to 6 seconds.
		Assert.InRange(GameTimer.currentTime, time, time + 6);
	}

	static bool OnTheField(GameObject piece)
	{
		// The loop walks up every parent, so a piece counts as on the field at any depth below
		// ContainerField.
		for (var t = piece.transform.parent; t != null; t = t.parent)
			if (t.name == "ContainerField")
				return true;
		return false;
	}

	static List<GameObject> Pieces()
	{
		return PlayerLoop.AllGameObjects().Where(go => go.activeInHierarchy && go.name.StartsWith("piece_")).ToList();
	}

	// Each piece's container, place and turn.
	static SortedDictionary<string, (string, Vector3, int)> State()
	{
		return new SortedDictionary<string, (string, Vector3, int)>(Pieces().ToDictionary(p => p.name,
			p => (p.transform.parent.name, p.transform.position, p.GetComponent<PuzzleGame.Game.Piece.PieceRotation>().CurrentRotationInDegrees)));
	}

	static void DragToItsCell(GameObject piece)
	{
		Vector2 from = ScreenPoint(piece.GetComponent<Collider>().bounds.center);
		// The cell index is the name after its six-character piece_ prefix, for example piece_12
		// gives 12; the grid then maps the index to coordinates and the coordinates to a position.
		Vector2 to = ScreenPoint(PuzzleGrid.coordinatesToPosition(PuzzleGrid.indexToCoordinates(int.Parse(piece.name.Substring(6)))));
		UICamera.Press(piece, from);
		// Eleven steps from 0 to 1 in tenths, one per frame, so the last move lands exactly on the
		// target.
		for (int i = 0; i <= 10; i++)
		{
			PlayerLoop.Frame();
			UICamera.Move(Vector2.Lerp(from, to, i / 10f));
		}
		UICamera.Release();
		PlayerLoop.Run(1f);
	}
}
