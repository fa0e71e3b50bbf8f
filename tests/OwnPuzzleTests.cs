/*
 * Covers pictures of the player's own. The first two tests run the host twice in a row over one
 * data folder. PUZZLE_PICKED_IMAGE names the picked file; when Host.StartInfo leaves it unset, the
 * pick is cancelled. The last test plays such a picture inside the test process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PuzzleGame.Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestSetup;

public class OwnPuzzleTests
{
	/// <summary>
	/// A picture shipped in the Nature pack serves as the picked file.
	/// </summary>
	static readonly string Picked = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Textures", "Packages", "Nature", "Nature_1.jpg");

	[Fact]
	public void PicturesFromTheGalleryAndTheCameraAreStoredAndShownAgainAfterARestart()
	{
		string data = Host.NewDataDir();
		var env = new Dictionary<string, string> { { "PUZZLE_PICKED_IMAGE", Picked } };
		Host.Run(data, "wait 4;tap OwnPuzzle;tap Gallery", env: env);
		// The second run, a restart, adds the camera picture. Two page items with a texture show
		// that both pictures survived, and the help text is gone. Each picture is stored under
		// MyImages, numbered 1 and 2, with a cover copy.
		string output = Host.Run(data, "wait 4;tap OwnPuzzle;tap Photo;screen", env: env);

		Assert.Equal(2, output.Split('\n').Count(l => l.Contains("OwnPuzzleView(Clone)/Pages/Grid/PageItem(Clone)#") && l.Contains("/Picture") && l.Contains("texture=")));
		Assert.DoesNotContain("OwnPuzzleView(Clone)/Help", output);
		foreach (string name in new[] { "MyImages_1.jpg", "MyImages_2.jpg", "Covers/MyImages_1.jpg", "Covers/MyImages_2.jpg" })
			Assert.True(File.Exists(Path.Combine(data, "Textures", "Packages", "MyImages", name)), name);
	}

	[Fact]
	public void ACancelledPickChangesNothing()
	{
		string data = Host.NewDataDir();
		string output = Host.Run(data, "wait 4;tap OwnPuzzle;tap Gallery;tap Photo;screen");

		// Only the output after the screen command is checked, so lines printed before it don't
		// count.
		string screen = output.Substring(output.IndexOf("> screen"));
		Assert.Contains("OwnPuzzleView(Clone)/Help", screen);
		Assert.DoesNotContain("PageItem", screen);
		Assert.False(Directory.Exists(Path.Combine(data, "Textures", "Packages", "MyImages")));
	}

	// The subscription that My Images asks for is set paid here, by the test, in this process.
	[Fact]
	public void AnOwnPictureIsPlayedLikeAnyPacksWithASubscription()
	{
		Environment.SetEnvironmentVariable("PUZZLE_OFFLINE", "1");
		Environment.SetEnvironmentVariable("PUZZLE_PICKED_IMAGE", Picked);
		Store.subscription_month.IsPurchasedActive = true;
		TestSetup.StartToTheMenu();

		Tap("UI Root/MainMenuView(Clone)/Buttons/OwnPuzzle");
		Tap("UI Root/OwnPuzzleView(Clone)/Buttons/Gallery");
		Tap("UI Root/OwnPuzzleView(Clone)/Pages/Grid/PageItem(Clone)");
		Tap("UI Root/StartedGameSettingsView(Clone)/Panel/Start");
		// Three seconds of frames let the scene load. The game scene is then active, the picture
		// set is My Images, and pieces exist.
		PlayerLoop.Run(3f);

		Assert.Equal("toGame", SceneManager.GetActiveScene().name);
		Assert.Equal(MyImagesGallery.MyImagesAlias, GameState.PictureSetAlias);
		Assert.Contains(PlayerLoop.AllGameObjects(), go => go.name.StartsWith("piece_"));
	}
}
