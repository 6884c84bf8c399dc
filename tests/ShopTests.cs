/*
 * Exercises the shop, the no-lives popup and purchase restore against OpenIAB's test purchases. A
 * purchase succeeds only when its store id has been registered with AddTestPurchase, and restore
 * reports every id registered so far. The base class clears them before each test. Tests that need
 * billing to answer assert Utils.IsOnline first, while the gating test checks both online and
 * offline results.
 */
using System;
using System.Collections.Generic;
using OnePF;
using QUADETRA.Lives;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRAUtils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	static bool Unlimited
	{
		// The pref defaults to false, so a fresh install reads as not unlimited.
		get { return ExtendedPlayerPrefs.GetBool("UnlimitedLives", false); }
	}

	static bool Interactable(string name)
	{
		return Find<Button>(name).interactable;
	}

	static float RestoreY()
	{
		// The restore button's height shows the layout: −731 while the bundle button is shown,
		// −281 once it is hidden.
		return Find<RectTransform>("RestoreButton").anchoredPosition.y;
	}

	static LivesManager Lives()
	{
		return LivesFactory.Get(LivesIdentifiers.Main);
	}

	// An extra life another test left on the process-wide manager goes too.
	static void SpendAllLives()
	{
		// Spends one life at a time, because asking for more lives than are held spends none.
		while (Lives().CanConsumeLives())
			Lives().ConsumeLives(1);
	}

	// Online: the paid path needs the hosts line that points www.google.com at 127.0.0.1 (.ci/run adds it).
	void StartOnline(bool openShop = true)
	{
		Assert.True(Utils.IsOnline, "needs '127.0.0.1 www.google.com' in /etc/hosts");
		StartToMenu();
		// false stays on the menu, for tests that reach billing through the no-lives popup.
		if (openShop)
			Do("click ShopButton");
	}

	[Fact]
	public void ShopButtonsAreGatedByTheNetworkAndUnpaidGrantNothing()
	{
		StartToMenu();
		Do("click ShopButton");
		List<string> heard = new List<string>();
		// Records each purchase result with whether the please-wait overlay was still up when the
		// event fired.
		Action<IAPProductEnum, bool> listener = (p, ok) => heard.Add(p + " " + ok + " " + (GameObject.Find("PleaseWait") != null));
		PurchaseButtonScript.OnPurchaseCompletedEvent += listener;
		try
		{
			Do("click UnlimitedLivesButton", "click RefillLivesButton", "click RemoveAdsButton", "click RestoreButton");
		}
		finally
		{
			// The event is static, so the listener is removed even if a click fails. Otherwise
			// later purchases would keep writing into this list.
			PurchaseButtonScript.OnPurchaseCompletedEvent -= listener;
		}
		if (Utils.IsOnline)
		{
			// Online and unpaid, both lives products report failure while the overlay is still up.
			// Remove ads logs its failure instead, and restore logs two empty results.
			Assert.Equal(new[] { "UnlimitedLives False True", "RefillLives False True" }, heard);
			Assert.Contains("[billing] purchase sdremoveads: failed", Log);
			Assert.Equal(2, Log.Split("[billing] restore: 0 item(s)").Length - 1);
			Assert.Equal(1, SecurePlayerPrefs.GetInt("OutFromAppForActions", 0, "SECURE_PREFS_KEY"));
		}
		else
		{
			Assert.Empty(heard);
			// Offline, each of the four clicks only shows the no-connection message and none
			// reaches billing.
			Assert.Equal(4, Log.Split("No internet connection").Length - 1);
			Assert.DoesNotContain("[billing] purchase", Log);
		}
		Assert.Null(GameObject.Find("PleaseWait"));
		Assert.False(Cockpit.AdsFree || Unlimited);
		Assert.True(Interactable("RemoveAdsButton") && Interactable("UnlimitedLivesButton"));
		Assert.Equal(-731, RestoreY());
	}

	[Fact]
	public void PaidItemsDisableTheirButtonsAndTheBundleHidesUntilBothAreOwned()
	{
		StartOnline();
		OpenIAB.AddTestPurchase("sdremoveads");
		Do("click RemoveAdsButton");
		Assert.True(Cockpit.AdsFree);
		// Going ads-free also destroys the banner.
		Assert.Contains("banner destroy", Log);
		Assert.Null(GameObject.Find("PleaseWait"));
		Assert.False(Interactable("RemoveAdsButton"));
		// With one of the two items owned, the bundle button is hidden and the restore button
		// moves up.
		Assert.Null(GameObject.Find("UnlimitedNoAdsButton"));
		Assert.Equal(-281, RestoreY());

		OpenIAB.AddTestPurchase("sdr_unlimited");
		Do("click UnlimitedLivesButton");
		Assert.True(Unlimited);
		// Unlimited lives move the lives view to (0, 120).
		Assert.Equal(new Vector2(0, 120), Find<RectTransform>("LivesView").anchoredPosition);
		Assert.False(Interactable("UnlimitedLivesButton") || Interactable("UnlimitedNoAdsButton"));
		Assert.Equal(-731, RestoreY());
	}

	[Fact]
	public void PaidRefillAndBundleGrantLivesAdsFreeAndUnlimited()
	{
		StartOnline();
		SpendAllLives();
		OpenIAB.AddTestPurchase("sdr_refilllives");
		Do("click RefillLivesButton");
		// A paid refill fills all 5 lives without granting unlimited lives.
		Assert.Equal(5, Lives().GetCurrentLives());
		Assert.False(Unlimited);

		OpenIAB.AddTestPurchase("sdr_unlimitednoads");
		Do("click UnlimitedNoAdsButton");
		Assert.True(Cockpit.AdsFree && Unlimited);
		Assert.False(Interactable("UnlimitedNoAdsButton"));
	}

	[Fact]
	public void NoLivesPopupRefillsFreeOnceThenOnlyWhenPaid()
	{
		StartOnline(false);
		SpendAllLives();
		// The first refill in the popup is free and needs no billing.
		Do("click PlayButton", "click RefillButton");
		Assert.Equal("Ready to go!", Find<Text>("NoLivesTitle").text);
		SpendAllLives();
		Do("click NoLivesHomeButton", "run 1", "click PlayButton");
		Assert.Equal("Refill Lives: $0.99", Find<Text>("RefillPriceText").text);
		Do("click RefillButton");
		// The second refill is priced and goes to billing, where it fails with no test purchase
		// registered and the popup stays out of lives.
		Assert.Contains("[billing] purchase sdr_refilllives: failed", Log);
		Assert.Equal("Out of Lives", Find<Text>("NoLivesTitle").text);
		OpenIAB.AddTestPurchase("sdr_refilllives");
		Do("click RefillButton");
		Assert.Equal("Ready to go!", Find<Text>("NoLivesTitle").text);
		Assert.Equal(5, Lives().GetCurrentLives());
	}

	[Fact]
	public void RestoreAtStartAndFromTheShopAppliesEachStoreId()
	{
		OpenIAB.AddTestPurchase("sdr_unlimited");
		StartOnline();
		// The purchase registered before start is restored as the game starts.
		Assert.True(Unlimited);
		Assert.False(Cockpit.AdsFree);
		Assert.Equal(new Vector2(0, 120), Find<RectTransform>("LivesView").anchoredPosition);
		Assert.Equal(-281, RestoreY());

		SpendAllLives();
		OpenIAB.AddTestPurchase("sdr_refilllives");
		OpenIAB.AddTestPurchase("sdr_specialunlimitednoads");
		Do("click RestoreButton");
		// The restore reports three items: the unlimited id registered before start plus the two
		// added here.
		Assert.Contains("[billing] restore: 3 item(s)", Log);
		Assert.Equal(5, Lives().GetCurrentLives());
		// The special bundle id grants ads-free just as the plain bundle does.
		Assert.True(Cockpit.AdsFree);
		Assert.False(Interactable("RemoveAdsButton") || Interactable("UnlimitedNoAdsButton"));
	}

	[Fact]
	public void EarlierOpenIabManagerAndRestoreButtonUseTheSameBilling()
	{
		OpenIAB.AddTestPurchase("sdremoveads");
		Engine.Start(StartScene.Name);
		Engine.Step();
		Assert.Equal(StartScene.Name, Engine.ActiveSceneName);
		Assert.Contains("[billing] init", Log);
		// The purchase is already applied after the start scene's first step, before the main menu
		// loads.
		Assert.True(Cockpit.AdsFree);

		OpenIAB.ClearTestPurchases();
		RunUntilScene("MainMenuScene");
		bool failed = false, clicked = false, removed = false;
		Action onFailed = () => failed = true, onClicked = () => clicked = true, onRemoved = () => removed = true;
		OpenIABManager.purchaseFailedEvent += onFailed;
		OpenIABManager.adsRemovedEvent += onRemoved;
		RestoreButtonScript.ButtonClickedEvent += onClicked;
		try
		{
			new GameObject("OldRestoreButton").AddComponent<RestoreButtonScript>().ButtonClicked();
			// The older restore button goes to the same billing: with no test purchases, failure
			// and click events fire only when online.
			Assert.Equal(Utils.IsOnline, failed);
			Assert.Equal(failed, clicked);
			Assert.False(removed);
			OpenIAB.AddTestPurchase("sdremoveads");
			// Restoring through the manager found by its tag applies the remove-ads id again and
			// raises its event.
			GameObject.FindGameObjectWithTag("OpenIABManager").GetComponent<OpenIABManager>().restorePurchases();
			Assert.True(removed);
		}
		finally
		{
			OpenIABManager.purchaseFailedEvent -= onFailed;
			OpenIABManager.adsRemovedEvent -= onRemoved;
			RestoreButtonScript.ButtonClickedEvent -= onClicked;
		}
	}

	[Fact]
	public void ShareAsksToLogInOnceThenPostsTheFeed()
	{
		// Unlimited lives (restored at start) offer Share at game over whatever the score.
		OpenIAB.AddTestPurchase("sdr_unlimited");
		StartToMenu();
		Do("click PlayButton");
		RunUntilScene("GamePlayScene");
		Do("run 1", "tap 0 0", "tap 0 0", "tap 0 0");
		// Waits up to two minutes of steps for the game to end and show the Share button.
		for (int i = 0; i < 120 * 60 && GameObject.Find("ShareButton") == null; i++)
			Engine.Step();
		Do("click ShareButton", "click ShareButton");
		string feed = "[facebook] feed Soda Drops: I just scored in Soda Drops! https://play.google.com/";
		// Two Share clicks ask to log in once and post the feed both times, with the login logged
		// before the first post.
		Assert.Equal(1, Log.Split("[facebook] login").Length - 1);
		Assert.Equal(2, Log.Split(feed).Length - 1);
		Assert.True(Log.IndexOf("[facebook] login") < Log.IndexOf(feed));
	}
}
