/*
 * Runs parts of the game in this process, without the host, and checks what a first start sets up.
 * That is the bundled packs and backgrounds copied to local files, a picture the bundle lacks left
 * unwritten, the default music playing, and a value for every text key in each language. Each test
 * builds the objects it needs, runs frames with PlayerLoop.Run, then destroys them.
 */
using System.Linq;
using DLC;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class StartDataTests
{
	[Fact]
	public void FirstStartCopiesTheBundledPacksAndBackgrounds()
	{
		ContentLoader.Init();
		Content.Instance = new Content();
		// Cleared so the assertion below shows the loading itself choosing Butterflies.
		Content.DefaultOpenedPackage = null;
		var loading = new GameObject("ImagesSaver");
		loading.AddComponent<ImagesSaver>();

		PlayerLoop.Run(10f);
		Object.DestroyImmediate(loading);

		Assert.Equal(new[] { "Butterflies", "Castles", "Nature", "RetroCars" }, Content.Regular.Keys);
		// Each pack must be available, with four free pictures whose texture and cover files are
		// not empty.
		Assert.All(Content.Regular.Values, set => Assert.True(set.isAvailable && set.Pictures.Length == 4 && set.Pictures.All(p => p.IsFree && FileUtils.GetLocalFileSize(p.TexturePath) > 0 && FileUtils.GetLocalFileSize(p.CoverPath) > 0)));
		Assert.Equal("Butterflies", Content.DefaultOpenedPackage.Alias);
		Assert.All(Content.Backgrounds.Values, bg => Assert.True(FileUtils.GetLocalFileSize(bg.LocalBackgroundPath) > 0 && FileUtils.GetLocalFileSize(bg.LocalCoverPath) > 0));
		Assert.Contains("Default", Content.Backgrounds.Keys);
	}

	[Fact]
	public void APictureThatTheBundleLacksIsNotWrittenEmpty()
	{
		ContentLoader.Init();
		Content.Instance = new Content();
		// Declares five pictures for Nature, one more than the bundle holds, which the check on
		// index 4 relies on.
		Content.AddPictureSet(new PictureSet(SimpleJSON.JSON.Parse("{\"package_id\": \"Nature\", \"availability\": true, \"size\": 5, \"version\": 9}")));
		SettingsManager.isPackagesInActualState(0);
		var loading = new GameObject("ImagesSaver");
		loading.AddComponent<ImagesSaver>();

		PlayerLoop.Run(5f);
		Object.DestroyImmediate(loading);

		var nature = Content.GetPictureSet("Nature");
		// Index 3, the fourth picture, is copied; index 4 has nothing in the bundle, so no file
		// may appear for it.
		Assert.True(System.IO.File.Exists(nature.Pictures[3].TexturePath) && !System.IO.File.Exists(nature.Pictures[4].TexturePath));
		nature.UpdateStatus();
		Assert.NotEqual(PictureSetStatus.AVAILABLE, nature.Status);
	}

	[Fact]
	public void DefaultMusicPlaysForItsLength()
	{
		ContentLoader.Init();
		Content.Instance = new Content();
		var music = new GameObject("Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicPlayer>();
		var theme = new GameObject("Theme");
		theme.AddComponent<AudioSource>();
		theme.AddComponent<BackgroundMusicSource>();

		// The results are read before the objects are destroyed and asserted after, so both
		// objects go even when the assertion fails.
		PlayerLoop.Run(1f);
		bool playing = MusicPlayer.Source.isPlaying;
		float length = MusicPlayer.Source.clip.length, themeLength = BackgroundMusicSource.Source().clip.length;
		Object.DestroyImmediate(music);
		Object.DestroyImmediate(theme);

		Assert.True(playing && length > 3f && themeLength > 3f);
	}

	[Fact]
	public void EveryLanguageHasEveryKeyTheScriptsAskFor()
	{
		foreach (string code in new[] { "en", "ru", "es", "pt" })
		{
			LanguageManager.Instance.ChangeLanguage(code);
			foreach (string key in new[] { "btnStart", "btnContinue", "keyQuantity", "keyBest", "keyOn", "keyOff", "keyCoins",
				"msgNoInternet", "msgBuyBundle", "langEN", "langRU", "langES", "langPT" })
				Assert.False(string.IsNullOrEmpty(LanguageManager.Instance.GetTextValue(key)), code + ": " + key);
		}
	}
}
