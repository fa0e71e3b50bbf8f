/*
 * Checks the grid's cell arithmetic, the save name scheme and the time label format inside the
 * test process, without the host. The grid check first builds a camera object holding a Camera and
 * a ServiceLocator, then calls PuzzleGrid.init.
 */
using System;
using UnityEngine;
using Xunit;

// The rules that playing rests on: the grid's cells and neighbours, save file names, time labels.
public class GameRulesTests
{
	[Fact]
	public void TheGridCentresItsSquareCellsInTheFieldAndKnowsEachCellsNeighbours()
	{
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<ServiceLocator>();
		// A field of 2 x 1.5 world units at 1280x720 (360 px a unit) cut 4 x 3: cells of 180 px.
		PuzzleGrid.init(new[] { new Vector3(-1, -0.75f), new Vector3(-1, 0.75f), new Vector3(1, 0.75f), new Vector3(1, -0.75f) }, 4, 3, true);
		Assert.Equal(180, PuzzleGrid.getPiecePixelSize());
		Assert.Equal(0.5f, PuzzleGrid.getPieceSize(), 3);
		// Index 0 is the bottom-left cell. Its centre lies half a 0.5 cell in from the corner (-1,
		// -0.75), at (-0.75, -0.5).
		Assert.Equal(new Vector2(-0.75f, -0.5f), PuzzleGrid.coordinatesToPosition(PuzzleGrid.indexToCoordinates(0)));
		// (-0.2, 0.05) lies 0.8 right and 0.8 up of that corner, which is 1.6 cells each way:
		// column 1, row 1, so index 1 * 4 + 1 = 5.
		Assert.Equal(5, PuzzleGrid.closestPointIndex(new Vector3(-0.2f, 0.05f)));
		Assert.Equal(-1, PuzzleGrid.toIndex(4, 0));
		// These are the offsets of the left, right, lower and upper cells; the corner cells 0 and
		// 11 keep only the two that stay inside the grid.
		Assert.Equal(new[] { -1, 1, -4, 4 }, PuzzleGrid.getNeighborsMap(5));
		Assert.Equal(new[] { 1, 4 }, PuzzleGrid.getNeighborsMap(0));
		Assert.Equal(new[] { -1, -4 }, PuzzleGrid.getNeighborsMap(11));
	}

	[Fact]
	public void ASaveIsNamedAfterPackPictureModeAndItsStateAndReadsBack()
	{
		var file = new SavedGameFile("Castles", 2, 6, true, 0) { completed = true };
		Assert.Equal("Castles_2_6_completed_rotation", file.GetFilename());
		// The name is parsed back from a full path with folder and extension, and a name without
		// the rotation part reads as no rotation.
		var read = new SavedGameFile("/saves/Castles_2_6_completed_rotation.save_v2");
		Assert.Equal(("Castles", 2, 6, true, true), (read.packageCode, read.image, read.difficulty, read.completed, read.rotation));
		Assert.False(new SavedGameFile("Nature_0_1.save_v2").rotation);
	}

	[Fact]
	public void TimesShowMinutesAndSecondsAndHoursOnlyWhenThereAreAny()
	{
		Assert.Equal("01 : 05", DateHelper.GetTimeStringFromSeconds(65));
		Assert.Equal("01 : 00 : 01", DateHelper.GetTimeStringFromSeconds(3601));
	}
}
