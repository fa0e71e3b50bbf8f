/*
 * Runs the game in this process through the shared test setup and the PlayerLoop, taps UI objects
 * by their hierarchy paths, and checks the lines the game prints to the console. Paid states are
 * made by test code alone: reflection swaps the store's receipt validator for one that trusts a
 * fresh RSA key, and sets a product's receipt to a Google Play receipt signed with that key. The
 * tests that check printed lines redirect the console to a StringWriter before they create
 * anything, so the captured text holds only that test's run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Engine.UI;
using PuzzleGame.Game.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using Xunit;
using static TestSetup;

// Purchases and subscriptions through the billing stand-in, and the ads SDK's jobs.
public class BillingTests
{
	/// <summary>
	/// Reaches the store's private instance fields m_Controller and validator, which these tests
	/// read or replace.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	// Runs the game's scenes in this process, offline, up to the main menu; returns what is printed.
	static StringWriter StartToTheMenu()
	{
		var output = new StringWriter();
		Console.SetOut(output);
		Environment.SetEnvironmentVariable("PUZZLE_OFFLINE", "1");
		TestSetup.StartToTheMenu();
		return output;
	}

	static string[] Packs()
	{
		// Sorted, so the expected lists do not depend on the order in which FindObjectsOfType
		// returns the items.
		return GameObject.FindObjectsOfType<PackageItem>().Select(p => p.name).OrderBy(n => n).ToArray();
	}

	// A Google Play receipt as the store hands it over, signed with the given key.
	static string Receipt(RSA key, string productId, int purchaseState = 0)
	{
		// purchaseState follows Google Play: 0 is purchased, and any other value, such as the 1
		// passed below, is not.
		string json = JsonSerializer.Serialize(new { orderId = "GPA.1", packageName = Application.bundleIdentifier, productId, purchaseTime = 1700000000000, purchaseState });
		// The signature covers the UTF-8 bytes of the inner json exactly as serialized, so the
		// receipt must carry that same string unchanged in Payload.
		string signature = Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
		return JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = "GPA.1", Payload = JsonSerializer.Serialize(new { json, signature }) });
	}

	// Test code alone makes a product paid: the product gets a receipt, and the store's validator
	// a key of the test's own (the game ships none).
	static Product Product(string productId)
	{
		var controller = (IStoreController)typeof(OpenIABStore).GetField("m_Controller", Private).GetValue(OpenIABStore.Instance);
		return controller.products.WithID(productId);
	}

	static void SetReceipt(string productId, string receipt)
	{
		// The receipt setter is not public, so reflection sets it on the product object that the
		// store's controller itself holds, and the store sees the change at once.
		typeof(Product).GetProperty("receipt").SetValue(Product(productId), receipt);
	}

	static void TrustKey(RSA key)
	{
		// The test key's public half becomes the validator's Google key, with the app's bundle id,
		// so only receipts signed by that key pass.
		typeof(OpenIABStore).GetField("validator", Private).SetValue(OpenIABStore.Instance,
			new CrossPlatformValidator(key.ExportSubjectPublicKeyInfo(), new byte[0], Application.bundleIdentifier));
	}

	// Whether a pack's preview offers Download rather than Subscribe.
	static bool PreviewOffersDownload()
	{
		var view = new PreviewPackageViewController(DLC.Content.GetPictureSet("Nature"), NGUIUIManager.GetUIRoot()).viewObject.transform;
		// Download counts only when its button is shown and Subscribe is hidden. The view is
		// destroyed at once so that later lookups by path cannot find it.
		bool download = view.Find("Download").gameObject.activeSelf && !view.Find("Subscribe").gameObject.activeSelf;
		UnityEngine.Object.DestroyImmediate(view.gameObject);
		return download;
	}

	// From the menu into a new game of the first picture; returns how far the field's right edge
	// keeps from the screen's and whether the banner's place is shown. Then home to the menu.
	static (float, bool) PlayAndGoHome()
	{
		Tap("UI Root/MainMenuView(Clone)/Pages/Grid/PageItem(Clone)");
		Tap("UI Root/StartedGameSettingsView(Clone)/Panel/Start", 5f);
		Assert.Equal("toGame", SceneManager.GetActiveScene().name);
		Assert.True(Puzzle.sharedInstance != null, "no game is up");
		// Read while the game scene is still up, before the taps below leave it.
		var field = (Puzzle.sharedInstance.FieldHolder.rightAnchor.absolute, Puzzle.sharedInstance.BannerBG.gameObject.activeSelf);
		Tap("UI Root/TutorialView(Clone)/Overlay");
		Tap("UI Root/GameView(Clone)/Game/ToolBarHolder/Toolbar/Home");
		Tap("UI Root/QuitView(Clone)/Panel/Yes", 3f);
		return field;
	}

	[Fact]
	public void UnpaidEveryPurchaseFailsAndEveryGateShowsTheUnsubscribedForm()
	{
		var output = StartToTheMenu();
		foreach (var button in new[] { "Shop1", "Shop2", "Shop3" })
			Tap("UI Root/MainMenuView(Clone)/Buttons/" + button);
		// A price that the game could not make up itself proves that the view shows the store's
		// localized price.
		typeof(ProductMetadata).GetProperty("localizedPriceString").SetValue(Product("sub_month").metadata, "2,99 €");
		NavigationController.pushView(new SubscribeViewController(NGUIUIManager.GetUIRoot()));
		PlayerLoop.Run(0.2f);
		Assert.Equal("2,99 €", GameObject.FindObjectOfType<SubscribeView>().lableCostMouth.text);
		foreach (var button in new[] { "Week", "Month", "Year", "Close" })
			Tap("UI Root/SubscribeView(Clone)/" + button);

		Assert.Equal(2, output.ToString().Split('\n').Count(l => l.StartsWith("Purchasing: no store to buy sub_month")));
		Assert.Equal(6, output.ToString().Split('\n').Count(l => l == "PurchasingUnavailable"));
		Assert.False(OpenIABStore.Instance.IsSubscribeEnable());
		Assert.False(PreviewOffersDownload());
		// Without a subscription the field keeps 260 units from the right edge and the banner's
		// place is shown; with one, below, the gap is 170 and the banner is hidden.
		Assert.Equal((-260f, true), PlayAndGoHome());
		Assert.Equal(new[] { "Package Butterflies", "Package Castles", "Package Nature", "Package RetroCars" }, Packs());
	}

	[Fact]
	public void APaidSubscriptionListsTheStartedPacksAndLeavesOutTheBannerAndOffersDownload()
	{
		var output = StartToTheMenu();
		using (var key = RSA.Create())
		{
			TrustKey(key);
			SetReceipt("sub_year", Receipt(key, "sub_year"));
		}
		Assert.True(OpenIABStore.Instance.IsSubscribeEnable());
		Assert.True(PreviewOffersDownload());
		Assert.Equal((-170f, false), PlayAndGoHome());
		Assert.DoesNotContain("side banner shown", output.ToString());
		// The Started pack is listed only once a paid subscription is found.
		Assert.Equal(new[] { "Package Butterflies", "Package Castles", "Package Nature", "Package RetroCars", "Package Started" }, Packs());
	}

	// A script whose Update throws, as a fault in the game's own would.
	class Faulty : MonoBehaviour
	{
		void Update() { throw new InvalidOperationException("boom"); }
	}

	[Fact]
	public void CrashReporterSendsALoggedExceptionOnItsHalfSecondLoop()
	{
		var output = new StringWriter();
		Console.SetOut(output);
		new GameObject("CrashReporter").AddComponent<CrashReporter>();
		var faulty = new GameObject("Faulty").AddComponent<Faulty>();
		// One frame runs Update once, and it throws. The object is then destroyed so that it
		// cannot throw again. The reporter has not sent yet, and the next 0.6 seconds cover one of
		// its half-second sends.
		PlayerLoop.Frame();
		UnityEngine.Object.DestroyImmediate(faulty.gameObject);
		Assert.DoesNotContain("AdSDK: crash", output.ToString());
		PlayerLoop.Run(0.6f);
		Assert.Contains("AdSDK: crash Exception:InvalidOperationException: boom\n   at BillingTests.Faulty.Update()", output.ToString());
	}

	[Fact]
	public void IsSubscribeEnableTrustsOnlyAPurchasedReceiptOfItsProductSignedWithTheValidatorsKey()
	{
		new GameObject("OpenIABStore").AddComponent<OpenIABStore>();
		PlayerLoop.Frame();
		using (RSA key = RSA.Create(), other = RSA.Create())
		{
			SetReceipt("sub_7days", Receipt(key, "sub_7days"));
			// The receipt is correct, but the validator does not trust its key yet.
			Assert.False(OpenIABStore.Instance.IsSubscribeEnable());
			TrustKey(key);
			// Each receipt breaks one rule: signed by another key, naming another product, or with
			// a purchase state that is not purchased.
			foreach (var receipt in new[] { Receipt(other, "sub_7days"), Receipt(key, "sub_month"), Receipt(key, "sub_7days", 1) })
			{
				SetReceipt("sub_7days", receipt);
				Assert.False(OpenIABStore.Instance.IsSubscribeEnable());
			}
			SetReceipt("sub_7days", Receipt(key, "sub_7days"));
			Assert.True(OpenIABStore.Instance.IsSubscribeEnable());
		}
	}

	[Fact]
	public void TheMenuShowsAnInterstitialFiveSecondsInOnEveryOtherLaunchFromTheFourth()
	{
		var output = new StringWriter();
		Console.SetOut(output);
		int launches = AdSDK.instance.conversions;
		var shown = new List<int>();
		foreach (int launch in new[] { 2, 3, 4, 5, 6 })
		{
			// The conversions counter stands for the launch number that the menu reads.
			AdSDK.instance.conversions = launch;
			var menu = new GameObject("MainMenuView").AddComponent<MainMenuView>();
			// A wait of 4.9 seconds and then 0.2 seconds brackets the five-second mark, so the ad
			// must appear between the two runs.
			PlayerLoop.Run(4.9f);
			Assert.DoesNotContain("interstitial ad to show", output.ToString());
			PlayerLoop.Run(0.2f);
			if (output.ToString().Contains("interstitial ad to show"))
				shown.Add(launch);
			output.GetStringBuilder().Clear();
			// Removing this menu leaves the next launch's menu as the only one.
			UnityEngine.Object.DestroyImmediate(menu.gameObject);
		}
		// Launches 4 and 6 show the ad, and 2, 3 and 5 do not: from the fourth launch on, every
		// other one.
		Assert.Equal(new[] { 4, 6 }, shown);
	}
}
