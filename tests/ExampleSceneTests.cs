/*
 * Runs the example scenes in one of two ways. Some go through Host.Run with scripted commands, and
 * their screen prints are split on the --- screen marker. Others are loaded in this process with
 * PrefabFormat.LoadScene and driven by PlayerLoop, where the check has to look at objects
 * directly. The scenes cover the inventory, power-ups, mesh and particle effects, audio, the
 * mobile kit, the install report, the back key and boxes, banner rotation, the UI helpers, and
 * Utilities.Construct.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestSetup;

// The example's scenes for the components that no game scene holds: each run in the host as a
// person runs it, or built here when what it does does not show on the screen print.
public class ExampleSceneTests
{
	/// <summary>
	/// Text before the first marker lands at index 0, so the first print is s[1], and each piece
	/// also holds the output of the commands after it.
	/// </summary>
	static string[] Screens(string output) { return output.Split("--- screen"); }

	static List<GameObject> Load(string scene)
	{
		return PrefabFormat.LoadScene(Path.Combine(AppContext.BaseDirectory, "Scenes", scene + ".scene"));
	}

	[Fact]
	public void InventoryEquipsAtStartAndSlotsSwapItems()
	{
		// Three prints are made: at the start, after the weapon is tapped and storage slot 3 is
		// tapped, and after Random.
		var s = Screens(Host.Run(Host.NewDataDir(), "screen;tap Weapon;tap StorageSlot(Clone)#3;screen;tap Random;screen", scene: "inventory"));

		Assert.Contains("Character/Hand/Sword(Clone)", s[1]);
		Assert.Contains("Weapon/Icon [608,328 64x64] sprite=Sword", s[1]);
		// With the sword moved into storage, nothing hangs from the hand and the weapon slot shows
		// no icon.
		Assert.DoesNotContain("Hand/", s[2]);
		Assert.DoesNotContain("Weapon/Icon", s[2]);
		Assert.Contains("Storage/StorageSlot(Clone)#3/Icon [648,128 64x64] sprite=Sword", s[2]);
		// Random may equip either item, so both names are accepted.
		Assert.Matches(@"Hand/(Sword|Axe)\(Clone\)", s[3]);
		Assert.Matches(@"Weapon/Icon \[.*\] sprite=(Sword|Axe)", s[3]);
	}

	[Fact]
	public void EquipmentAndStorageGiveBackWhatTheyCannotHold()
	{
		var sword = new InvGameItem(1, new InvBaseItem { id = 1, slot = InvBaseItem.Slot.MainHand });
		var go = new GameObject("Character");
		var equipment = go.AddComponent<InvEquipment>();
		var storage = go.AddComponent<UIItemStorage>();

		// A sword offered for the head slot is handed back and the slot stays empty, while Equip
		// puts it in MainHand and returns null.
		Assert.Same(sword, equipment.Replace(InvBaseItem.Slot.Head, sword));
		Assert.Null(equipment.GetItem(InvBaseItem.Slot.Head));
		Assert.Null(equipment.Equip(sword));
		Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.MainHand));
		// Storage refuses an index equal to maxItemCount and returns the item, but accepts index
		// 2.
		Assert.Same(sword, storage.Replace(storage.maxItemCount, sword));
		Assert.Null(storage.Replace(2, sword));
		Assert.Same(sword, storage.GetItem(2));
	}

	[Fact]
	public void PlayerTakesThePowerUpThatItTouchesAndTheOtherSpins()
	{
		var log = new StringWriter();
		// Console output is captured so the manager's log line can be read.
		Console.SetOut(log);
		var roots = Load("powerup");
		PlayerLoop.Run(0.2f);
		var sound = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single();
		Assert.True(sound.isPlaying && sound.clip.name == "Pickup");
		// Unity's bool conversion of a destroyed object is false, so the picked-up Star no longer
		// exists while Shield still does.
		Assert.False(roots.Single(r => r.name == "Star"));
		Assert.Contains("PowerUpManager: picked up Star", log.ToString());
		var shield = roots.Single(r => r.name == "Shield");
		// After 0.2 seconds the shield has turned to 18 degrees on z, compared with zero decimal
		// places.
		Assert.Equal(18f, shield.transform.eulerAngles.z, 0);
		Assert.True(shield);
	}

	[Fact]
	public void ReverseNormalsTurnsTheMeshInsideOutAndScaleParticlesSizesThem()
	{
		// Sky.mesh: normal 0 is (1,0,0), the first of 8 triangles is 0,2,4; Sparks is scaled (2,2,2).
		var output = Host.Run(Host.NewDataDir(), "screen", scene: "effects");

		// Normal 0 flips to (-1,0,0), the first two indices of the first triangle swap from 0,2,4
		// to 2,0,4, and the collider uses the same mesh.
		Assert.Contains("Sky [0,0 0x0] mesh=Sky vertices=6 triangles=8 normal=(-1,0,0) triangle=2,0,4 colliderMesh=Sky", output);
		// 3.46 is the length of the scale vector (2,2,2), which is 2 times the square root of 3.
		Assert.Contains("Sparks startSize=3.46", output);
	}

	[Fact]
	public void TestMusicShowsTheListenerAndTheSource()
	{
		var output = Host.Run(Host.NewDataDir(), "screen", scene: "testMusic");

		Assert.Contains("GUI \"AudioListener: 1\"", output);
		Assert.Contains("GUI \"AudioSource isClip: True\"", output);
		Assert.Contains("GUI \"AudioSource isPlaying: False\"", output);
	}

	[Fact]
	public void MobileKitPutsThePickedPictureOnTheCubeAndSharesAScreenshot()
	{
		var data = Host.NewDataDir();
		// The image path reaches the scene through PUZZLE_PICKED_IMAGE as the picked picture.
		var picked = Path.Combine(AppContext.BaseDirectory, "Resources", "Examples", "Banner1.png");
		var s = Screens(Host.Run(data, "screen;tap Take;tap Share;screen", scene: "mobileKit",
			env: new Dictionary<string, string> { { "PUZZLE_PICKED_IMAGE", picked } }));

		Assert.DoesNotContain("texture=", s[1]);
		Assert.Contains("Cube", s[1]);
		Assert.Matches(@"UI Root/Cube \[.*\] texture=4x2", s[2]);
		// The cube's rectangle is different once the picture is applied.
		Assert.NotEqual(Regex.Match(s[1], @"Cube \[.*\]").Value, Regex.Match(s[2], @"Cube \[.*\]").Value);
		var shot = Path.Combine(data, "Screenshot.jpg");
		// The Share tap comes after the first marker and before the second, so its log line lands
		// in s[1].
		Assert.Contains("MobileKit: share \"Share\": Hello World! [" + shot + "]", s[1]);
		// A JPEG file starts with the bytes FF D8, so the screenshot was written as a JPEG.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(shot).Take(2));
	}

	[Fact]
	public void IstataReportsTheInstallOnceToThisMachine()
	{
		var output = Host.Run(Host.NewDataDir(), "wait 2", scene: "istata");

		// Exactly one report call appears over the whole run.
		Assert.Single(Regex.Matches(output, Regex.Escape("Android: com.elrenor.istata.StataSender.SendStataAsync(com.unity3d.player.UnityPlayer.currentActivity, http://127.0.0.1:8085/api/user/add)")));
	}

	[Fact]
	public void BackKeyWaitsForTheBoxAndQuitsOnceItIsClosed()
	{
		var output = Host.Run(Host.NewDataDir(), "key Escape;screen;tap Button;screen;key Escape;screen", scene: "backButton");
		var s = Screens(output);

		Assert.Contains("UI Root/Box/Button", s[1]);
		Assert.DoesNotContain("Box", s[2]);
		// Only two prints are made: the second Escape, after the box is closed, quits before the
		// last screen command.
		Assert.Equal(3, s.Length);
		Assert.Contains("> key Escape\nApplication.Quit", s[2]);
		// The first Escape, while the box is open, does not quit.
		Assert.Single(Regex.Matches(output, "Application.Quit"));
	}

	[Fact]
	public void BoxButtonRunsItsCallbackAndClosingRestoresTheReserveAcrossSceneLoads()
	{
		var kept = new List<GameObject>();
		SceneManager.BuildScenes = new List<string> { "loading", "start", "toGame" };
		// The first scene holds the helper and a box, the next one only a box.
		SceneManager.Builder = name => kept.AddRange(kept.Count == 0 ? Load("backButton") : new List<GameObject> { new GameObject("Box", typeof(UIBox)) });
		SceneManager.LoadScene(1);
		// LoadPending carries out the queued load, which calls the Builder for that scene.
		SceneManager.LoadPending();
		PlayerLoop.Run(0.1f);
		Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_UI_BOX, BackButtonHelper.CurrentState);
		// While a box is open, the requested state is not taken, and the state stays CLOSE_UI_BOX.
		BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE);
		Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_UI_BOX, BackButtonHelper.CurrentState);

		var box = UnityEngine.Object.FindObjectOfType<UIBox>();
		string said = null;
		box.SetupButtonClick("Close", text => said = text);
		var button = box.transform.Find("Button").gameObject;
		Assert.Equal("Close", button.GetComponentInChildren<UILabel>().text);
		Tap(button, 0f);
		// The callback receives an empty string, and after the tap the box is destroyed and the
		// state the helper held returns.
		Assert.Equal("", said);
		Assert.False(box);
		Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE, BackButtonHelper.CurrentState);

		SceneManager.LoadScene(2);
		SceneManager.LoadPending();
		PlayerLoop.Run(0.1f);
		// After the next scene loads there is still a single helper, and that scene's box takes
		// the state again.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<BackButtonHelper>());
		Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_UI_BOX, BackButtonHelper.CurrentState);
		UnityEngine.Object.FindObjectOfType<UIBox>().CloseUiBox();
		Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE, BackButtonHelper.CurrentState);
	}

	[Fact]
	public void BannerSwapsEveryMinuteAndOpensTheMarketOfTheOneShown()
	{
		var output = Host.Run(Host.NewDataDir(), "screen;wait 60;screen;tap Banner", scene: "banner");
		var s = Screens(output);

		Assert.Contains("Banner/Image [340,310 600x100] texture=2x4", s[1]);
		// After 60 seconds the image switches to the other texture, and the tap opens the market
		// link of the banner now shown.
		Assert.Contains("Banner/Image [340,310 600x100] texture=4x2", s[2]);
		Assert.Contains("OpenURL: market://details?id=com.example.first", s[2]);
	}

	[Fact]
	public void UIHelpersAnchorTweenScrollBlinkAndBringTheDraggedWindowBack()
	{
		// The script drags the window far right, drags a cell twice, taps Blink, and then takes
		// the second print.
		var s = Screens(Host.Run(Host.NewDataDir(), "screen;drag Window 2200 360;drag Cell 1040 210;drag Cell 1040 360;tap Blink;screen", scene: "uiHelpers"));

		Assert.Contains("UI Root/Fill [165,410 150x200]", s[1]);
		Assert.Contains("UI Root/Stars/Star [890,200 100x20]", s[1]);
		Assert.Contains("UI Root/Tweened [390,160 100x100]", s[2]);
		// The window dragged to x 2200 is shown at x 1216, back inside the screen.
		Assert.Contains("Window [1216,288 216x144]", s[2]);
		Assert.Contains("UI Root/Outer/Row/Cell [990,310 100x100]", s[2]);
		Assert.DoesNotContain("UI Root/Stars/Star [890,200 100x20]", s[2]);
	}

	[Fact]
	public void UIHelpersSetTheDragThresholdMaskAndAnchorsWhereNothingShows()
	{
		var roots = Load("uiHelpers");
		PlayerLoop.Run(0.3f);
		var ui = roots.Single(r => r.name == "UI Root").transform;
		// The scene sets the event system's drag threshold to 31 pixels.
		Assert.Equal(31, roots.Single(r => r.name == "EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().pixelDragThreshold);
		var mask = ui.Find("Masked").GetComponent<UIPanel>().clipTexture;
		Assert.True(mask.width == 202 && mask.height == 100);
		// A mask with a deeper top than bottom: each row of the texture shades its own red.
		var sliced = ui.Find("Masked").GetComponent<SlicedMask>();
		// In this 8x8 mask the red in row y is y/7, so a sampled red tells which source row it
		// came from, counting rows from 0.
		sliced.maskTexture = new Texture2D(8, 8, TextureFormat.RGBA32, false);
		for (int y = 0; y < 8; y++)
			for (int x = 0; x < 8; x++)
				sliced.maskTexture.SetPixel(x, y, new Color(y / 7f, 0, 0, 1));
		sliced.top = 3;
		sliced.PrepareMask(true);
		mask = ui.Find("Masked").GetComponent<UIPanel>().clipTexture;
		// The middle takes the row above the bottom inset, the top inset its top three rows.
		Assert.Equal(3 / 7f, mask.GetPixel(100, 50).r, 2);
		// The red 5/7 comes from source row 5.
		Assert.Equal(5 / 7f, mask.GetPixel(100, 97).r, 2);
		Assert.Same(ui.Find("Changer").GetComponent<RectTransformChanger>(), RectTransformChanger.Instance);

		// After the pause broadcast, the stretch widget has no left or top anchor and keeps its
		// aspect ratio based on height.
		PlayerLoop.Broadcast("OnApplicationPause", true);
		var stretch = ui.Find("Stretch").GetComponent<UIWidget>();
		Assert.True(stretch.leftAnchor == null && stretch.topAnchor == null);
		Assert.Equal(UIWidget.AspectRatioSource.BasedOnHeight, stretch.keepAspectRatio);

		// Construct builds the derived type from a base instance and carries Size across,
		// including when Resized overrides the property.
		var copy = Utilities.Construct<Picked, PickedWithName>(new Picked { Size = 3 });
		Assert.Equal(3, copy.Size);
		Assert.Equal(3, Utilities.Construct<Picked, Resized>(new Picked { Size = 3 }).Size);
	}

	[Fact]
	public void AChangerWithAdsTakesTheBottomOffsetOfEachLevel()
	{
		string scene = Path.Combine(Host.NewDataDir(), "ads.scene");
		File.WriteAllText(scene, "{ \"name\": \"Changer\", \"components\": { \"UIWidget\": {}, \"RectTransformChanger\": { \"IsAds\": true } } }");
		SceneManager.BuildScenes = new List<string> { "loading", "start", "toGame" };
		SceneManager.Builder = name => PrefabFormat.LoadScene(scene);
		// Each level gives its own relative offset for the bottom anchor.
		foreach (var (level, offset) in new[] { (1, 0.1432292f), (2, 0.2734375f) })
		{
			SceneManager.LoadScene(level);
			SceneManager.LoadPending();
			Assert.Equal(offset, RectTransformChanger.Instance.GetComponent<UIWidget>().bottomAnchor.relative);
		}
	}

	/// <summary>
	/// Small types used only by the Construct checks.
	/// </summary>
	class Picked { public virtual int Size { get; set; } }
	class Resized : Picked { public override int Size { get; set; } }
	class PickedWithName : Picked { public string Name { get; set; } }
}
