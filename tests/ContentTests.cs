using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DLC;
using DLC.Downloader;
using DLC.Marshalling;
using Engine.UI;
using Ionic.Zip;
using PuzzleGame.Game.UI;
using UnityEngine;
using Xunit;
using static TestSetup;

// The jobs of content from the server: fetch, store, preview, download, backgrounds, music.
public class ContentTests
{
	static readonly Dictionary<string, string> Online = new Dictionary<string, string> { { "PUZZLE_OFFLINE", "0" } };

	static string Server(string path)
	{
		return Path.Combine(AppContext.BaseDirectory, "server", path);
	}

	// The store's screen print after a start with the server up, then the commands given. Game time
	// runs faster than real time in the host: a minute gives the fetch its real time.
	static string InStore(string commands)
	{
		using (new ContentServer())
		return Host.Run(Host.NewDataDir(), "wait 60;tap Buttons/Shop;wait 5;" + commands, env: Online);
	}

	// The server's catalogue, and the UI root with its camera and the UI manager as the start scene
	// holds them; the manager opens the menu.
	static UIRoot Ui()
	{
		_ = ContentLoader.Instance;
		Content.Instance = ContentStoreParser.Parse(File.ReadAllText(Server("content.json")), new Content());
		var root = new GameObject("UI Root");
		root.AddComponent<UIRoot>().manualHeight = 720;
		var camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		new GameObject("OpenIABStore").AddComponent<OpenIABStore>();
		root.AddComponent<NGUIUIManager>().Init();
		Wait(0.5f);
		return root.GetComponent<UIRoot>();
	}

	// Frames in game time, each also given a little real time for downloads and unpacking.
	static void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += PlayerLoop.FrameTime)
		{
			PlayerLoop.Frame();
			System.Threading.Thread.Sleep(5);
		}
	}

	[Fact]
	public void FetchSavesTheCatalogueAndItsFilesAndTheStoreShowsThemWithTheServerDown()
	{
		string data = Host.NewDataDir();
		using (new ContentServer())
			Host.Run(data, "wait 60", env: Online);
		string store = Host.Run(data, "wait 3;tap Buttons/Shop;wait 3;screen", env: Online);

		Assert.Contains("Section new/Items/Package Flowers/Cover [30,110 180x180] texture=64x36", store);
		foreach (string key in new[] { "Flowers", "item_cats", "premium", "Stone", "Track_2.wav", "house", "tips", "premium_offer" })
			Assert.Contains(key, File.ReadAllText(Path.Combine(data, "Content_v2.xml")));
		foreach (string file in new[] { "Textures/Packages/Flowers/Covers/Flowers_1.jpg", "Textures/Packages/Mountains/Covers/Mountains_3.jpg",
			"Banners/premium.jpg", "Textures/Backgrounds/Stone.jpg", "Textures/Backgrounds/Covers/Stone.jpg", "Track_1.wav" })
			Assert.True(File.Exists(Path.Combine(data, file)), file);
	}

	[Fact]
	public void StoreListsItsPackSectionsAndSkipsBannerSections()
	{
		string screen = InStore("screen");

		Assert.Contains("Section puzzles/Name [20,600 400x40] \"PUZZLES\"", screen);
		Assert.Contains("Section new/Items/Package Mountains/IconFree", screen);
		Assert.Contains("Section premium/Items/Package Ships/IconPaid", screen);
		Assert.DoesNotContain("Section offers", screen);
	}

	[Fact]
	public void TheMenuKeepsOneStoreTileAfterEachReturnFromTheStore()
	{
		string screen = InStore("tap Back;tap Buttons/Shop;wait 5;tap Back;screen");

		Assert.Single(screen.Split('\n'), l => l.StartsWith("UI Root/MainMenuView(Clone)/Packages/Grid/ToStorePackage(Clone) ["));
	}

	// A store closed while the fetch waits for the server leaves it: the fetch's end builds no section.
	[Fact]
	public void AStoreClosedBeforeTheFetchEndsBuildsNothingWhenItEnds()
	{
		Ui();
		ContentLoader.Fetch();
		Tap("UI Root/MainMenuView(Clone)/Buttons/Shop");
		Tap("UI Root/StoreView(Clone)/Back");
		Wait(1f);
		using (new ContentServer())
		{
			PlayerLoop.Run(60f);
			Wait(2f);
		}

		Assert.False(ContentLoader.IsFetching);
		Assert.DoesNotContain(PlayerLoop.AllGameObjects(), go => go.GetComponent<SectionBehaviour>() != null);
	}

	[Fact]
	public void PreviewShowsThePackAndAsksForASubscription()
	{
		string screen = InStore("tap Package Flowers;wait 20;screen;tap Subscribe;wait 1;screen");

		Assert.Contains("PreviewPackageView(Clone)/Name [340,655 600x50] \"FLOWERS\"", screen);
		Assert.Contains("PreviewPackageView(Clone)/Count [440,610 400x40] \"Pictures: 3\"", screen);
		Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("PreviewPackageItem(Clone)#") && l.Contains("/Picture") && l.EndsWith("texture=64x36")));
		Assert.DoesNotContain("PreviewPackageView(Clone)/Download", screen);
		Assert.Contains("SubscribeView(Clone)/Month", screen);
	}

	[Fact]
	public void SubscribedDownloadUnpacksThePackAndOpensItInTheMenuAndCancelStopsIt()
	{
		var ui = Ui();
		Store.subscription_month.IsPurchasedActive = true;
		PictureSet flowers = Content.GetPictureSet("Flowers");
		NavigationController.pushView(new PreviewPackageViewController(flowers, ui));
		Wait(0.5f);
		// A server that takes the request and does not answer: Cancel stops the download.
		var silent = new TcpListener(IPAddress.Loopback, ContentServer.Port);
		silent.Start();
		try
		{
			Tap("UI Root/PreviewPackageView(Clone)/Download");
			Wait(3f);
			Assert.True(MonoDownloader.Instance.HasTask(flowers.ExternalArchivePath));
			Tap("UI Root/PreviewPackageView(Clone)/Cancel");
			silent.Stop();
			Assert.False(MonoDownloader.Instance.HasTask(flowers.ExternalArchivePath));
			Assert.Equal(PictureSetStatus.NOT_DOWNLOADED, flowers.Status);

			using (new ContentServer())
			{
				Tap("UI Root/PreviewPackageView(Clone)/Download");
				Wait(6f);
			}
			Assert.True(flowers.isAvailable);
			var selected = GameObject.Find("UI Root/MainMenuView(Clone)/Packages/Grid/Package Flowers/BorderSelected");
			Assert.True(selected != null && selected.activeInHierarchy);

			// Two packs asked for at once are each unpacked, and only the latest caller hears it once.
			int ready = 0;
			using (new ContentServer())
			{
				ContentLoader.RequestArchive("Cats", null, () => ready += 10);
				ContentLoader.RequestArchive("Ships", null, () => ready++);
				Wait(4f);
			}
			Assert.True(Content.GetPictureSet("Cats").isAvailable && Content.GetPictureSet("Ships").isAvailable && ready == 1);
		}
		finally
		{
			silent.Stop();
		}
	}

	[Fact]
	public void BackgroundChooserAppliesTheTappedBackgroundAndSavesIt()
	{
		Ui();
		var field = new GameObject("Background");
		field.AddComponent<UITexture>();
		field.AddComponent<BackgroundGameObject>();
		using (new ContentServer())
		{
			BackgroundManager.DownloadBackgroundsPack();
			Wait(2f);
		}
		Assert.True(Content.Backgrounds["Stone"].isBackgroundAvailable && Content.Backgrounds["Stone"].isCoverAvailable);
		var chooser = (Resources.Load("Prefabs/UI/GameView") as GameObject).transform.Find("Backgrounds").gameObject;
		var view = NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, chooser);
		view.SetActive(true);
		Wait(1f);
		var stone = view.GetComponentsInChildren<BackgroundElement>().Single(e => e.Name == "Stone");
		Assert.NotNull(stone.GetComponent<UITexture>().mainTexture);
		Tap(stone.gameObject);
		Wait(1f);

		Assert.Equal("Stone", BackgroundManager.CurrentBackground.Name);
		Assert.Equal(new[] { "Stone" }, view.GetComponentsInChildren<BackgroundElement>().Where(e => e.transform.Find("Border").gameObject.activeSelf).Select(e => e.Name));
		Assert.NotNull(field.GetComponent<UITexture>().mainTexture);
		ContentLoader.Load();
		Assert.True(Content.Backgrounds["Stone"].IsActive && !Content.Backgrounds["Default"].IsActive);

		// A tap on the overlay closes the chooser; the next opening lists each background once.
		Tap("UI Root/Backgrounds(Clone)/Overlay");
		Assert.False(view.activeSelf);
		view.SetActive(true);
		Wait(1f);
		Assert.Equal("Stone", BackgroundManager.CurrentBackground.Name);
		Assert.Equal(Content.Backgrounds.Keys.OrderBy(n => n), view.GetComponentsInChildren<BackgroundElement>().Select(e => e.Name).OrderBy(n => n));
	}

	[Fact]
	public void MusicAddsTheDownloadedTracksAndPlaysTheNextWhenOneEnds()
	{
		ContentLoader.Init();
		Content.Instance = ContentStoreParser.Parse(File.ReadAllText(Server("content.json")), new Content());
		string scene = Path.Combine(Host.NewDataDir(), "music.scene");
		File.WriteAllText(scene, "{ \"name\": \"MusicPlayer\", \"components\": { \"AudioSource\": {}, \"MusicPlayer\": { \"pieceMergeSounds\": [\"@Sounds/piece_merge\"], \"puzzleCollision\": [\"@Sounds/piece_merge\"] } } }");
		using (new ContentServer())
		{
			PrefabFormat.LoadScene(scene);
			Wait(1f);
			Assert.Equal("3-compressed", MusicPlayer.Source.clip.name);
			MusicPlayer.Instance.PlaySound();
			Assert.True(MusicPlayer.Instance.GetComponentsInChildren<AudioSource>()[1].isPlaying);
			for (int i = 0; i < 60 && MusicPlayer.Source.clip.name == "3-compressed"; i++)
				Wait(0.1f);
		}
		// The built-in track (id 3) is sorted after the downloads, so the next one wraps to track 1.
		Assert.Equal("Track_1", MusicPlayer.Source.clip.name);
		Assert.True(MusicPlayer.Source.isPlaying);
	}
}
