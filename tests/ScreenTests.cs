using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Engine.UI;
using PuzzleGame.Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests
{
	static void Tap(GameObject go)
	{
		UICamera.Press(go, Vector2.zero);
		UICamera.Release();
		PlayerLoop.Run(0.2f);
	}

	static T Open<T>(T controller) where T : ViewControllerBase
	{
		NavigationController.pushViewPopUp(controller);
		PlayerLoop.Run(0.2f);
		return controller;
	}

	static ViewControllerBase Top { get { return NavigationController.sharedInstance.PeekViewController(); } }

	[Fact]
	public void TheScreensThatNothingOpensYetOpenAndTheirButtonsAct()
	{
		Environment.SetEnvironmentVariable("PUZZLE_OFFLINE", "1");
		TestSetup.StartToTheMenu();
		try
		{
			var root = NGUIUIManager.GetUIRoot();
			var menu = Assert.IsType<MainMenuViewController>(Top);

			var info = Open(new InfoViewController("message", root)).viewObject.GetComponent<InfoView>();
			Assert.Equal("message", info.labelMessage.text);
			Tap(info.btnOk);
			Assert.Same(menu, Top);

			var yesNo = Open(new YesNoPopupViewController("sure?", root));
			var yesNoView = yesNo.viewObject.GetComponent<YesNoPopupView>();
			int yes = 0, no = 0;
			yesNo.OnYesClick = () => yes++;
			yesNo.OnNoClick = () => no++;
			Tap(yesNoView.btnYes);
			Tap(yesNoView.overlay);
			Assert.Equal("sure?", yesNoView.labelText.text);
			Assert.Equal(new[] { 1, 1 }, new[] { yes, no });
			NavigationController.sharedInstance.ProcessBackButton();
			Assert.Same(menu, Top);

			var update = Open(new UpdateViewController(root)).viewObject.GetComponent<UpdateView>();
			Tap(update.btnNo);
			Assert.Same(menu, Top);

			var pattern = Open(new PatternViewController(root));
			Assert.NotNull(pattern.viewObject.GetComponent<QuitView>());
			NavigationController.sharedInstance.ProcessBackButton();
			Assert.Same(pattern, Top);
			NavigationController.popView();

			var noMoney = Open(new NoMoneyViewController(root)).viewObject.GetComponent<NoMoneyView>();
			Tap(noMoney.btnYes);
			var coinShop = Assert.IsType<CoinShopViewController>(Top).viewObject.GetComponent<CoinShopView>();
			Tap(coinShop.btnSettings);
			Assert.IsType<SettingsViewController>(Top);
			NavigationController.sharedInstance.ProcessBackButton();
			Tap(coinShop.btnBack);
			Assert.Same(menu, Top);

			var buy = Open(new OwnPuzzleBuyDialogViewController(root)).viewObject.GetComponent<OwnPuzzleBuyDialogView>();
			Tap(buy.btnBuy);
			Assert.IsType<InfoViewController>(Top);
			NavigationController.sharedInstance.ProcessBackButton();
			Tap(buy.btnClose);
			Assert.Same(menu, Top);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PUZZLE_OFFLINE", null);
			foreach (var go in PlayerLoop.Roots)
				UnityEngine.Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void PackageCodeKeeperKeepsTheCodeInSettingsUntilTheAppQuits()
	{
		var keeper = new GameObject("Keeper").AddComponent<PackageCodeKeeper>();
		var copy = new GameObject("Copy");
		copy.AddComponent<PackageCodeKeeper>();

		PackageCodeKeeper.LastPackageCode = "ABC";
		Assert.Equal("ABC", SettingsManager.GetString("package_code"));
		PlayerLoop.Frame();
		Assert.True(copy == null);

		keeper.SendMessage("OnApplicationQuit");
		Assert.Equal("", PackageCodeKeeper.LastPackageCode);
		UnityEngine.Object.DestroyImmediate(keeper.gameObject);
	}

	[Fact]
	public void SettingsKeysReadTheirDefaultsUntilSetAndThePackagesVersionIsRecorded()
	{
		foreach (var key in new[] { SettingsManager.isMusicEnabled, SettingsManager.MusicVolume, "is_timer_showing", "current_language" })
			PlayerPrefs.DeleteKey(key);

		Assert.True(MusicPlayer.isMusicEnabled);
		Assert.False(SettingsManager.HasKey(SettingsManager.isMusicEnabled));
		Assert.False(SettingsManager.GetBoolean("is_timer_showing"));
		Assert.Equal(0.8f, MusicPlayer.MusicVolume);
		Assert.True(SettingsManager.HasKey(SettingsManager.MusicVolume));
		SettingsManager.SetBoolean("is_timer_showing", true);
		Assert.Equal(1, SettingsManager.GetInt("is_timer_showing"));
		CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");
		Assert.Equal("pt", NGUIUIManager.CurrentLanguage);
		PlayerPrefs.DeleteKey("current_language");
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		Assert.Equal("en", NGUIUIManager.CurrentLanguage);

		Assert.False(SettingsManager.isPackagesInActualState(41));
		Assert.True(SettingsManager.isPackagesInActualState(41));
		Assert.False(SettingsManager.isPackagesInActualState(42));
	}
}
