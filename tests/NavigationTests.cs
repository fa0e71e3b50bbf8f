/*
 * Drives NavigationController and GameManager directly in the test process, using views that only
 * log the calls they get. Each test builds a fresh controller around its own root view.
 * GameManager's states are static, so the last test reads them only after its own triggers.
 */
using System.Collections.Generic;
using Engine.UI;
using UnityEngine;
using Xunit;

public class NavigationTests
{
	// A view that records what the navigation controller tells it.
	class View : ViewControllerBase
	{
		public readonly List<string> Calls = new List<string>();
		public View(string name) { viewObject = new GameObject(name); }
		public override void viewWillBackAction() { Calls.Add("back"); }
		/// <summary>
		/// Calls the base so the base class's disappear handling still runs after the call is
		/// logged.
		/// </summary>
		public override void viewWillDisAppear() { Calls.Add("willDisappear"); base.viewWillDisAppear(); }
		public override void unloadView() { Calls.Add("unload"); }
	}

	static NavigationController Navigation(View root)
	{
		// Replaces the shared instance with a new controller around root and returns it as well.
		return NavigationController.sharedInstance = new NavigationController(root);
	}

	[Fact]
	public void PushHidesTheViewBelowAndPopShowsItAgain()
	{
		var root = new View("root");
		var nav = Navigation(root);
		var shop = new View("shop");

		NavigationController.pushView(shop);
		Assert.False(root.viewObject.activeSelf);
		Assert.True(shop.viewObject.activeSelf);
		Assert.Same(shop, nav.PeekViewController());

		// Pop returns the popped view, reactivates root and unloads the popped one; Peek then
		// gives null, as the root is not counted.
		Assert.Same(shop, NavigationController.popView());
		Assert.True(root.viewObject.activeSelf);
		Assert.False(shop.viewObject.activeSelf);
		Assert.Contains("unload", shop.Calls);
		Assert.Null(nav.PeekViewController());
	}

	[Fact]
	public void PopupLeavesTheViewBelowShownAndBackGoesToTheTopView()
	{
		var root = new View("root");
		var nav = Navigation(root);
		var popup = new View("popup");

		NavigationController.pushViewPopUp(popup);
		Assert.True(root.viewObject.activeSelf);
		// A popup leaves the view below active, yet still tells it that it will disappear.
		Assert.Contains("willDisappear", root.Calls);

		nav.ProcessBackButton();
		Assert.Equal(new[] { "back" }, popup.Calls);
		Assert.DoesNotContain("back", root.Calls);

		// Back reaches only the top view, so the root gets it only after PopToRootController
		// clears the popup.
		NavigationController.PopToRootController();
		nav.ProcessBackButton();
		Assert.Contains("back", root.Calls);
	}

	[Fact]
	public void PushToRootFirstClosesEveryViewAbove()
	{
		var root = new View("root");
		var nav = Navigation(root);
		var first = new View("first");
		var second = new View("second");
		nav.pushViewController(first);
		nav.pushViewController(second);

		var game = new View("game");
		// Pushing to the root unloads each stacked view first, so the new view sits right above
		// the hidden root.
		nav.pushViewControllerToRoot(game);

		Assert.Contains("unload", first.Calls);
		Assert.Contains("unload", second.Calls);
		Assert.Same(game, nav.PeekViewController());
		Assert.False(root.viewObject.activeSelf);
	}

	[Fact]
	public void GameManagerKeepsThePreviousStateOnEachChange()
	{
		Navigation(new View("root"));

		// Each trigger moves CurrentState into previousState before setting the new state, so
		// continuing from GAME leaves GAME as the previous state. Continuing also clears
		// GameState.isStartedNewGame.
		GameManager.TriggerMenu();
		GameManager.TriggerNewGame();
		Assert.Equal(GameManager.GameManagerState.GAME, GameManager.CurrentState);
		Assert.Equal(GameManager.GameManagerState.MENU, GameManager.previousState);

		GameState.isStartedNewGame = true;
		GameManager.TriggerContinueGame();
		Assert.False(GameState.isStartedNewGame);
		Assert.Equal(GameManager.GameManagerState.GAME, GameManager.previousState);

		GameManager.TriggerMenu();
		Assert.Equal(GameManager.GameManagerState.MENU, GameManager.CurrentState);
		Assert.Equal(GameManager.GameManagerState.GAME, GameManager.previousState);
	}
}
