/*
 * Plays the game's ad flow through several app starts over the same saved prefs. Each Launch
 * saves, resets the engine, registers the scenes and runs to the menu with a fixed random seed.
 * The tests then check the log printed since a mark, the POPs counters in secure prefs, and
 * Time.timeScale and AudioListener.volume. They make a network answer by invoking its private
 * static event through reflection. Tests that edit the InterstitialPriority or BannerPriority
 * tables put the rows back in a finally block, so later tests start from the same order.
 */
using System;
using System.Reflection;
using OnePF;
using QUADETRA.Lives;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRAYosh;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Ads through AdsManager, its providers, BannerManager and RewardedVideoScript on the ad stand-ins.
public class AdsTests : GameTest
{
	// The game closed and started again on the same saved prefs; the seed picks the launch roll (1: chain, 6: cross promotion).
	void Launch(int seed = 1)
	{
		PlayerPrefs.Save();
		Engine.Reset();
		Scenes.RegisterAll(false);
		// The seed is set after the scenes are registered and before the run to the menu, so the
		// launch roll made on the way there is the same on every run.
		UnityEngine.Random.InitState(seed);
		StartToMenu();
	}

	// What was printed since the given log length.
	string Since(int mark)
	{
		return Log.Substring(mark);
	}

	static int Count(POPs pop)
	{
		// Each counter is stored in secure prefs under the enum value's name; a counter never
		// written reads 0.
		return SecurePlayerPrefs.GetInt(pop.ToString(), 0, "SECURE_PREFS_KEY");
	}

	static void Sql(string sql, params object[] args)
	{
		Yosh.Instance.Connection.Execute(sql, args);
	}

	// The network answering through its event, as the SDK does.
	static void Raise(Type type, string name, params object[] args)
	{
		((Delegate)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DynamicInvoke(args);
	}

	[Fact]
	public void LaunchAdComesEverySecondLaunchButNotTheFirstAndHidesTheBannerWhileShown()
	{
		// Launch ads follow the counter: the first launch shows nothing, the second only raises it
		// to 1, and the third shows the ad and sets it back to 0. A fourth launch then counts 1
		// again.
		Launch();
		Assert.DoesNotContain("[ads] show", Log);
		Launch();
		Assert.Equal(1, Count(POPs.L));
		Assert.DoesNotContain("[ads] show", Log);
		int mark = Log.Length;
		Launch();
		Assert.Equal(0, Count(POPs.L));
		string launch = Since(mark);
		// Comparing the two positions checks the order: the banner is destroyed before the
		// interstitial shows.
		Assert.True(launch.IndexOf("[ads] inmobi banner destroy") < launch.IndexOf("[ads] show inmobi interstitial"));
		mark = Log.Length;
		Do("ad close");
		Assert.Contains("[ads] inmobi banner load", Since(mark));
		Launch();
		Assert.Equal(1, Count(POPs.L));
	}

	[Fact]
	public void SomeLaunchAdsGoToCrossPromotionFirst()
	{
		Launch();
		Launch();
		Launch(6);
		Assert.True(Find<Image>("Poster").gameObject.activeSelf);
		// The poster closes from its own close button, on the copy AdsManager made; the banner comes back.
		int mark = Log.Length;
		Do("click ClosePosterButton");
		Assert.Null(GameObject.Find("Poster"));
		// The three lines must be adjacent and in this order: the close event, the ShowBanner
		// line, and the banner load.
		Assert.Contains("InterstitialDidClose fired" + Environment.NewLine + "[error] ShowBanner fired" + Environment.NewLine + "[ads] inmobi banner load", Since(mark));
	}

	[Fact]
	public void InterstitialPriorityComesFromTheTableAndABadRowGivesTheBuiltInOrder()
	{
		try
		{
			// With AppLovin at 1, Chartboost at 2 and InMobi at 3, the third launch shows
			// AppLovin, so the lowest number goes first.
			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "3", "InMobi");
			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "1", "AppLovin");
			Launch();
			Launch();
			Launch();
			Assert.Contains("[ads] show applovin interstitial", Log);
			// Game time stops while the interstitial shows and runs again once it closes.
			Assert.Equal(0f, Time.timeScale);
			// A showing ad blocks the next one from counting.
			Do("pause on", "pause off", "run 1");
			Assert.Equal(0, Count(POPs.B));
			Do("ad close");
			Assert.Equal(1f, Time.timeScale);

			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "2", "InMobi");
			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "1", "Chartboost");
			// The ad at the last launch reset the counter, so two more launches are needed: the
			// first counts 1 and only the second, checked from the mark, shows Chartboost.
			Launch();
			int mark = Log.Length;
			Launch();
			Assert.Contains("[ads] show chartboost interstitial", Since(mark));
			Do("ad close");

			// A value that is not a number fails parsing for the whole table, and InMobi is shown
			// first again.
			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "first", "Chartboost");
			Launch();
			mark = Log.Length;
			Launch();
			Assert.Contains("Priority parsing for interstitial failed", Since(mark));
			Assert.Contains("[ads] show inmobi interstitial", Since(mark));
		}
		finally
		{
			// These are the values the first assertions of this test start from.
			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "1", "InMobi");
			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "2", "Chartboost");
			Sql("UPDATE InterstitialPriority SET Priority = ? WHERE Provider = ?", "3", "AppLovin");
		}
	}

	// A game played to its end with no taps, then Play again.
	void PlayAgain()
	{
		// The loop is bounded at 3600 steps and ends as soon as PlayAgainButton appears.
		for (int i = 0; i < 3600 && GameObject.Find("PlayAgainButton") == null; i++)
			Engine.Step();
		Do("click PlayAgainButton");
	}

	[Fact]
	public void EveryFourthGameShowsAnAdAndTheGameCountStartsAgainEachLaunch()
	{
		Launch();
		ExtendedPlayerPrefs.SetInt("TutorialWatched", 1);
		ExtendedPlayerPrefs.SetBool("UnlimitedLives", true);
		Do("click PlayButton");
		PlayAgain();
		// The game counter is not kept across launches. One game gives 1, a relaunch gives 0,
		// three games give 3 with no ad, and the fourth shows the ad and sets it back to 0.
		Assert.Equal(1, Count(POPs.G));
		Launch();
		Assert.Equal(0, Count(POPs.G));
		Do("click PlayButton");
		PlayAgain();
		PlayAgain();
		PlayAgain();
		Assert.Equal(3, Count(POPs.G));
		Assert.DoesNotContain("[ads] show", Log);
		PlayAgain();
		Assert.Equal(0, Count(POPs.G));
		Assert.Contains("[ads] show inmobi interstitial", Log);
	}

	[Fact]
	public void ReturnFromBackgroundCountsAfterHalfASecondOfRealTimeAndAClickOutIsSwallowedOnce()
	{
		Launch();
		// With timeScale at 0, only real time can satisfy the wait. A return followed by 0.4 s
		// does not count, but after 0.2 s more (0.6 in all) it does.
		Time.timeScale = 0;
		Do("pause on", "pause off", "run 0.4");
		Assert.Equal(0, Count(POPs.B));
		Do("run 0.2");
		Assert.Equal(1, Count(POPs.B));
		Do("pause on", "pause off", "run 1");
		Assert.Equal(2, Count(POPs.B));
		// Leaving through MoreGamesButton makes the next return not count; the return after that
		// counts again.
		Do("click MoreGamesButton", "pause on", "pause off", "run 1");
		Assert.Equal(2, Count(POPs.B));
		Do("pause on", "pause off", "run 1");
		Assert.Equal(3, Count(POPs.B));
		// The fourth counted return shows an ad and resets the counter to 0.
		Do("pause on", "pause off", "run 1");
		Assert.Equal(0, Count(POPs.B));
		Assert.Contains("[ads] show inmobi interstitial", Log);
		// InMobi's own screen leaves the app: the return after it is swallowed.
		Do("ad close", "pause on", "pause off", "run 1");
		Assert.Equal(0, Count(POPs.B));
		Do("pause on", "pause off", "run 1");
		Assert.Equal(1, Count(POPs.B));
	}

	[Fact]
	public void AdsFreePlayersGetNoInterstitialAndNoBannerAgain()
	{
		Launch();
		OpenIAB.AddTestPurchase("sdremoveads");
		int mark = Log.Length;
		Launch();
		Assert.Contains("[ads] inmobi banner destroy", Since(mark));
		Launch();
		// After the purchase, launches still count but the return is not counted. Since the mark,
		// no interstitial shows and no banner loads.
		Do("pause on", "pause off", "run 1");
		Assert.Equal(1, Count(POPs.L));
		Assert.Equal(0, Count(POPs.B));
		Assert.DoesNotContain("[ads] show", Since(mark));
		Assert.DoesNotContain("banner load", Since(mark));
	}

	[Fact]
	public void BannerOrderComesFromTheTableAndFallsBackToTheOtherNetwork()
	{
		Launch();
		int mark = Log.Length;
		// A no-fill from InMobi destroys its banner and loads the other network's banner on the
		// very next log line.
		Raise(typeof(InMobiAndroidManager), "onBannerRequestFailedEvent", IMErrorCode.NO_FILL);
		Assert.Contains("[ads] inmobi banner destroy" + Environment.NewLine + "[ads] mmedia banner load", Since(mark));
		try
		{
			// A priority that is not a number is reported. After that, a failure from the other
			// network falls back to InMobi.
			Sql("UPDATE BannerPriority SET Priority = ? WHERE Provider = ?", "top", "InMobi");
			Launch();
			Assert.Contains("Priority parsing for banner failed", Log);
			mark = Log.Length;
			Raise(typeof(MmediaAdAgent), "OnFailedToReceiveAd", "no fill");
			Assert.Contains("[ads] mmedia banner destroy" + Environment.NewLine + "[ads] inmobi banner load", Since(mark));
		}
		finally
		{
			Sql("UPDATE BannerPriority SET Priority = ? WHERE Provider = ?", "1", "InMobi");
		}
	}

	[Fact]
	public void RewardedVideoMutesTheGameAndAWatchedVideoGivesAnExtraLife()
	{
		Launch();
		LivesFactory.Get(LivesIdentifiers.Main).ConsumeLives(5);
		Do("click PlayButton", "click WatchVideoButton");
		// The game is muted while the video plays, and the button is gone once clicked.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Null(GameObject.Find("WatchVideoButton"));
		// Only one video is cached at a time: a second ask while this one plays finds none.
		Find<RewardedVideoScript>("NoLivesPopup").ButtonClicked("NoLivesPopup");
		Assert.Contains("[dialog] Soda Drops: No videos available, please try again later. [OK]", Log);
		Do("ad close");
		Assert.Equal(1f, AudioListener.volume);
		// After the video closes, the sound comes back, the popup's title changes and an extra
		// life can be consumed.
		Assert.Equal("Ready to go!", Find<Text>("NoLivesTitle").text);
		Assert.True(LivesFactory.Get(LivesIdentifiers.Main).CanConsumeExtraLife());
	}
}
