/*
 * Plays the 4 x 3 mode of the first picture through GameSession, each test in a new data folder,
 * and checks the results against the screen print. RectOf and Cell turn a piece's expected place
 * into the same "x,y wxh" text the print shows, so each placement is asserted as one string
 * comparison. Cells are counted four to a row, row by row, from (26, 12), each 232 px.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Playing a puzzle through the host, as a person does: the 4 x 3 mode of the first picture.
public class GameTests
{
	/// <summary>
	/// Finds the printed line that starts with the full path and returns the text in its brackets,
	/// "x,y wxh", or null when no such object was printed.
	/// </summary>
	static string RectOf(string screen, string path)
	{
		var m = Regex.Match(screen, "^" + Regex.Escape(path) + @" \[(\S+ \S+)\]", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value : null;
	}

	const string Field = "UI Root/GameView(Clone)/Game/FieldHolder/Field/ContainerField/";

	/// <summary>
	/// Turns the centre that GameSession.Cell gives back into the cell's corner and size: for id 6
	/// the centre (606, 360) gives "490,244 232x232".
	/// </summary>
	static string Cell(int id, int size = 232)
	{
		var c = GameSession.Cell(id);
		return (c.x - 116) + "," + (c.y - 116) + " " + size + "x" + size;
	}

	[Fact]
	public void ANewGameCutsThePictureIntoTheScrollerAndAPieceGoesToItsCell()
	{
		using (var game = new GameSession(Host.NewDataDir()))
		{
			var screen = game.StartFirstPicture();
			var pieces = GameSession.Pieces(screen);
			// A new game deals all twelve pieces, ids 0 to 11, into the scroller, each at the 72
			// px scroller size rather than the 232 px of a field cell.
			Assert.Equal(Enumerable.Range(0, 12), pieces.Keys.OrderBy(k => k));
			Assert.All(pieces.Values, p => Assert.Contains("/Scroller/Grid/", p.path));
			Assert.All(pieces.Values, p => Assert.Equal((72, 72), (p.w, p.h)));
			Assert.DoesNotContain("ProgressView", screen);
			Assert.Equal("26,12 928x696", RectOf(screen, "UI Root/GameView(Clone)/Game/FieldHolder/FieldBorder"));

			// Once dropped on its cell, piece 6 takes the cell's full box under the field
			// container.
			screen = game.Place(6);
			Assert.Equal(Cell(6), RectOf(screen, Field + "piece_6"));
		}
	}

	[Fact]
	public void APieceSnapsToTheNearestCellJoinsItsNeighbourAndGoesBackToTheScroller()
	{
		using (var game = new GameSession(Host.NewDataDir()))
		{
			game.StartFirstPicture();
			// Dropped 40 px and 30 px off its cell, well within half a 232 px cell, piece 0 still
			// snaps to cell 0.
			var screen = game.Place(0, -40, -30);
			Assert.Equal(Cell(0), RectOf(screen, Field + "piece_0"));
			game.Place(1);
			var to = GameSession.Cell(6);
			// Piece 1 in cell 1 has joined piece 0 beside it, so dragging it to cell 6 moves the
			// pair one row and one column: piece 0 goes from cell 0 to cell 5.
			screen = game.Send("drag piece_1 " + to.x + " " + to.y + ";screen");
			Assert.Equal(Cell(5), RectOf(screen, Field + "piece_0"));

			game.Place(11);
			// Dropped at x 1076, over the scroller, a piece leaves the field for the scroller
			// grid.
			screen = game.Send("drag piece_11 1076 300;screen");
			Assert.Contains("/Scroller/Grid/", GameSession.Pieces(screen)[11].path);
		}
	}

	// A piece joins a neighbour that lies where it belongs beside it, wherever the two are on the field.
	[Fact]
	public void APieceJoinsOnlyANeighbourOnItsOwnSide()
	{
		using (var game = new GameSession(Host.NewDataDir()))
		{
			game.StartFirstPicture();
			// Piece 1 goes to cell 6 and piece 0 to cell 5, its true place beside it, so the two
			// join. Piece 2 goes to cell 10, under piece 1 rather than to its right, so it stays
			// apart: moving piece 0 to cell 4 carries piece 1 to cell 5 and leaves piece 2 at cell
			// 10.
			game.Place(1, 232, 232);
			game.Place(0, 232, 232);
			game.Place(2, 0, 464);
			var to = GameSession.Cell(4);
			var screen = game.Send("drag piece_0 " + to.x + " " + to.y + ";screen");
			Assert.Equal(Cell(5), RectOf(screen, Field + "piece_1"));
			Assert.Equal(Cell(10), RectOf(screen, Field + "piece_2"));
		}
	}

	// With sticking on, a group in its place locks once it holds a corner and more than nine pieces.
	[Fact]
	public void AGroupInPlaceWithACornerLocksPastNinePieces()
	{
		using (var game = new GameSession(Host.NewDataDir()))
		{
			game.StartFirstPicture();
			// These nine pieces fill cells 0-2, 4-6 and 8-10 as one group holding corner 0. That
			// is not past nine, so dragging piece 0 to cell 1 still shifts the whole group one
			// column, taking piece 10 to cell 11; dragging piece 1 back to cell 1 returns it.
			foreach (var id in new[] { 0, 1, 2, 4, 5, 6, 8, 9, 10 })
				game.Place(id);
			var to = GameSession.Cell(1);
			var screen = game.Send("drag piece_0 " + to.x + " " + to.y + ";screen");
			Assert.Equal(Cell(11), RectOf(screen, Field + "piece_10"));
			game.Send("drag piece_1 " + to.x + " " + to.y);
			// Piece 3 joins as the tenth piece, in place with the corner, so the same drag now
			// leaves piece 0 in cell 0.
			game.Place(3);
			screen = game.Send("drag piece_0 " + to.x + " " + to.y + ";screen");
			Assert.Equal(Cell(0), RectOf(screen, Field + "piece_0"));
		}
	}

	[Fact]
	public void ATapTurnsAPieceOnTheFieldWhenRotationIsOn()
	{
		using (var game = new GameSession(Host.NewDataDir()))
		{
			game.StartFirstPicture(rotation: true);
			var sprite = Field + "piece_1/sprite_1";
			// A printed rect reads "x,y wxh"; only the part after the space, split at 'x', is kept
			// as width and height.
			var before = RectOf(game.Place(1), sprite).Split(' ')[1].Split('x').Select(int.Parse).ToArray();
			var after = RectOf(game.Send("tap piece_1;wait 1;screen"), sprite).Split(' ')[1].Split('x').Select(int.Parse).ToArray();
			// This passes only when the tap flips which side of the sprite's box is longer.
			Assert.NotEqual(before[0] > before[1], after[0] > after[1]);
		}
	}

	// Continue is offered to subscribers only (PackagesBuilder marks started pictures for them): see
	// ContinueTests; here the save itself is checked.
	[Fact]
	public void AMoveAndAPauseSaveThePiecesAndTheTime()
	{
		var data = Host.NewDataDir();
		using (var game = new GameSession(data))
		{
			game.StartFirstPicture();
			game.Place(5);
			game.Send("wait 3;pause");
		}
		// This is the first picture's save: pack Butterflies, picture 0, mode 0, with no
		// completion or rotation part in the name.
		var save = File.ReadAllText(Path.Combine(data, "Saves", "Butterflies_0_0.save_v2"));
		// Piece 5 is stored in container 0 at grid position (1, 1), its column and row with four
		// columns. Piece 4, never placed, is stored with container 1, and a stored time of 0 to 3
		// seconds fails the last check.
		Assert.Matches(@"<Piece id=""5"" container=""0"">\s*<Position>\s*<x>1</x>\s*<y>1</y>", save);
		Assert.Matches(@"<Piece id=""4"" container=""1"">", save);
		Assert.DoesNotMatch(@"spentInGameTime=""[0-3]""", save);
	}

	[Fact]
	public void RestartAsksAndThenDealsANewGame()
	{
		using (var game = new GameSession(Host.NewDataDir()))
		{
			game.StartFirstPicture();
			game.Place(2);
			// Restart first shows a confirmation panel; only Yes deals again, with no tutorial and
			// all twelve pieces back in the scroller.
			var screen = game.Send("tap Restart;screen");
			Assert.Contains("RestartView(Clone)/Panel/Yes", screen);
			screen = game.Send("tap Yes;wait 5;screen");
			Assert.DoesNotContain("RestartView", screen);
			Assert.DoesNotContain("TutorialView", screen);
			Assert.Equal(12, Regex.Matches(screen, @"/piece_\d+ \[").Count);
			Assert.All(GameSession.Pieces(screen).Values, p => Assert.Contains("/Scroller/Grid/", p.path));
		}
	}

	[Fact]
	public void TheLastJoinFinishesThePuzzleAndKeepsTheBestTime()
	{
		var data = Host.NewDataDir();
		using (var game = new GameSession(data))
		{
			game.StartFirstPicture();
			string screen = null;
			// Each piece in this order lies next to one placed before it, so every drop joins the
			// one growing group and the twelfth completes the picture.
			foreach (var id in new[] { 0, 1, 2, 3, 7, 6, 5, 4, 8, 9, 10, 11 })
				screen = game.Place(id);
			Assert.Contains("GoNextView(Clone)/Panel/Go", screen);
			// Share logs a MobileKit line and leaves Screenshot.jpg in the data folder.
			var share = game.Send("tap Share");
			Assert.Contains("MobileKit: share", share);
			Assert.True(File.Exists(Path.Combine(data, "Screenshot.jpg")));
			screen = game.Send("tap Go;screen");
			// The congratulation shows a second less than the time it keeps as the best.
			var time = Regex.Match(screen, "Panel/BestTime .*\"Best time: (.*)\"").Groups[1].Value;
			Assert.Matches("^\\d\\d : \\d\\d$", time);
			Assert.Contains("Panel/Pieces [316,408 312x48] \"12\"", screen);
			Assert.Contains("Panel/Rotation [652,408 312x48] \"Off\"", screen);
			// Back in the menu, the first pack's page item shows "[b]" followed by the time text
			// taken from the congratulation.
			screen = game.Send("tap CongratulationView(Clone)/Panel/Home;wait 3;tap PageItem(Clone);screen");
			Assert.Contains("scene toMenu", screen);
			Assert.Contains("BestTime [690,520 300x40] \"[b]" + time + "\"", screen);
		}
	}

	// A game opened with Next gets the border filter that its save holds, as one opened from the popup does.
	[Fact]
	public void NextOpensAPictureWithTheFilterThatItsSaveHolds()
	{
		using (var game = new GameSession(Host.NewDataDir()))
		{
			string screen = game.StartFirstPicture();
			// Round one finishes the picture, goes Next, turns the filter on, leaves through Home
			// and Yes, and starts a picture again from the menu. Round two finishes that one and
			// goes Next with a screen print.
			foreach (var round in new[] { "tap Go;tap Next;wait 5;tap Filter;tap Home;tap Yes;wait 3;tap PageItem(Clone);tap Start;wait 5", "tap Go;tap Next;wait 5;screen" })
			{
				foreach (var id in new[] { 0, 1, 2, 3, 7, 6, 5, 4, 8, 9, 10, 11 })
					game.Place(id);
				screen = game.Send(round);
			}
			// The picture opened by the last Next shows the filter on and only pieces 5 and 6 off
			// the scroller.
			Assert.Contains("Toolbar/Filter [1050,598 53x53] toggle=on", screen);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 7, 8, 9, 10, 11 }, GameSession.Pieces(screen).Where(p => p.Value.path.Contains("/Scroller/Grid/")).Select(p => p.Key).OrderBy(k => k));
		}
	}
}
