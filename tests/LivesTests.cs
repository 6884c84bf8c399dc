using System;
using System.Globalization;
using System.Text.RegularExpressions;
using QUADETRA.Lives;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRAUtils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Lives (LivesSettings "Main": 5 lives, 30 minutes a life, an hour between extra lives, one free refill) from the
// menu and the game. The manager lives for the whole process, so each test sets its state by a return.
public class LivesTests : GameTest
{
	readonly LivesManager lives = LivesFactory.Get(LivesIdentifiers.Main);

	// Back to the app: the state the manager saved on leaving minutes ago, then the return reads it.
	void Return(int saved, double minutesAway = 0, double secondsToNextLife = 1799)
	{
		Do("pause on");
		ExtendedPlayerPrefs.SetInt("Main_MaxLivesAmount", 5);
		ExtendedPlayerPrefs.SetBool("Main_FirstRun", true);
		ExtendedPlayerPrefs.SetInt("Main_ExitLivesAmount", saved);
		ExtendedPlayerPrefs.SetString("Main_ExitRemainingTime", secondsToNextLife.ToString(CultureInfo.InvariantCulture));
		Away(minutesAway);
	}

	// The exit time the last save wrote, set minutes into the past, as an absence leaves it; then the return.
	void Away(double minutes)
	{
		ExtendedPlayerPrefs.SetString("Main_ExitDateTime", DateTime.UtcNow.AddMinutes(-minutes).ToString(CultureInfo.InvariantCulture));
		Do("pause off", "run 0.1");
	}

	string Screen()
	{
		int from = Log.Length;
		Do("show");
		return Log.Substring(from);
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	void Play()
	{
		Do("click PlayButton");
		RunUntilScene("GamePlayScene");
	}

	// Through the first game's three tutorial cards, then pause and quit to the menu.
	void BackToMenu()
	{
		Do("tap 540 960", "run 0.5", "tap 540 960", "run 0.5", "tap 540 960", "run 1", "click PauseButton", "run 1", "click QuitButton");
		RunUntilScene("MainMenuScene");
		Do("run 0.1");
	}

	[Fact]
	public void PlaySpendsALifeUnlessUnlimitedAndTheMenuShowsTheRefill()
	{
		Return(5);
		StartToMenu();
		Do("run 0.1");
		Assert.Matches("DisplayText: Lives full\n(.|\n)*lives: full full full full full\n", Screen());
		Play();
		Assert.Equal(4, lives.GetCurrentLives());
		BackToMenu();
		Assert.Matches("DisplayText: Next life in (30:00|29:5\\d)\n(.|\n)*lives: full full full full filling 0%\n", Screen());
		// Asking for more lives than are held spends none.
		Assert.False(lives.ConsumeLives(5));
		Assert.Equal(4, lives.GetCurrentLives());
		// A focus blip keeps the spent life.
		Do("focus off", "focus on");
		Assert.Equal(4, lives.GetCurrentLives());

		ExtendedPlayerPrefs.SetBool("UnlimitedLives", true);
		Play();
		Assert.Equal(4, lives.GetCurrentLives());
	}

	[Fact]
	public void NoLivesPopupOffersAVideoAndAFreeRefillThenAnUnpaidOne()
	{
		Return(0, 0, 1000);
		StartToMenu();
		Do("click PlayButton", "run 1");
		Assert.Equal("MainMenuScene", Engine.ActiveSceneName);
		Assert.Equal("Out of Lives", Find<Text>("NoLivesTitle").text);
		Assert.True(Shown("WatchVideoButton") && !Shown("BuyUnlimitedButton") && !Shown("BuyUnlimitedNoAdsButton"));
		Assert.Equal("Refill Lives: FREE", Find<Text>("RefillPriceText").text);

		Do("click RefillButton", "run 0.1");
		Assert.Equal(5, lives.GetCurrentLives());
		Assert.Equal("Ready to go!", Find<Text>("NoLivesTitle").text);
		Assert.True(Shown("NoLivesPlayButton") && !Shown("RefillButton"));

		Return(0, 0, 1000);
		Do("click PlayButton", "run 0.1");
		Assert.Equal("Refill Lives: $0.99", Find<Text>("RefillPriceText").text);
		Do("click RefillButton", "run 0.1");
		Assert.Equal(0, lives.GetCurrentLives());
		Assert.Equal("Out of Lives", Find<Text>("NoLivesTitle").text);
	}

	[Fact]
	public void AWatchedVideoGivesAnExtraLifeSpentFirstThenAnHourWait()
	{
		Return(0, 0, 1000);
		StartToMenu();
		// Hidden and shown again, the hearts still follow the manager.
		LivesView view = Find<LivesView>("LivesView");
		view.SetVisibility();
		view.SetVisibility();
		Do("click PlayButton", "run 1", "click WatchVideoButton", "run 1", "ad close", "run 0.1");
		Assert.Matches("NoLivesTitle: Ready to go!\n(.|\n)*lives: filling \\d+% empty empty empty empty \\+extra\n", Screen());
		Assert.Equal(1f, AudioListener.volume);

		Do("click NoLivesPlayButton");
		RunUntilScene("GamePlayScene");
		Assert.Equal(0, lives.GetCurrentLives());
		Assert.False(lives.CanConsumeLives());
		BackToMenu();
		Do("click PlayButton", "run 1");
		Assert.True(!Shown("WatchVideoButton") && Shown("BuyUnlimitedNoAdsButton") && !Shown("BuyUnlimitedButton"));
		Cockpit.AdsFreeAcquired();
		Do("click PlayButton", "run 0.1");
		Assert.True(!Shown("WatchVideoButton") && !Shown("BuyUnlimitedNoAdsButton") && Shown("BuyUnlimitedButton"));

		Do("pause on");
		Away(59);
		Assert.False(lives.CanAddExtraLife());
		// The wait ends while away: the slot is empty again, with no extra life given.
		Do("pause on");
		Away(2);
		Assert.True(lives.CanAddExtraLife() && !lives.CanConsumeExtraLife());
	}

	[Fact]
	public void TimeAwayAddsLivesAndALongAbsenceRefills()
	{
		// 20 minutes to the next life, 35 away: one life at 20, 15 minutes to the next.
		Return(1, 35, 1200);
		StartToMenu();
		Do("run 0.1");
		Assert.Matches("DisplayText: Next life in (15:00|14:5\\d)\n(.|\n)*lives: full full filling 50% empty empty\n", Screen());

		Do("pause on");
		Away(20);
		Assert.Equal(3, lives.GetCurrentLives());
		Assert.Matches("DisplayText: Next life in (25:00|24:5\\d)\n", Screen());

		// Saved under one culture and read under another, the exit time and countdown read the same.
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Do("pause on");
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Do("pause off", "run 0.1");
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		Assert.DoesNotContain("Exception", Log);
		Assert.Matches("DisplayText: Next life in (25:00|24:5\\d)\n", Screen());

		Do("pause on");
		Away(200);
		Assert.Matches("DisplayText: Lives full\n(.|\n)*lives: full full full full full\n", Screen());
	}

	[Fact]
	public void LosingFocusSchedulesLivesFullOnlyWhenMoreThan180SecondsAway()
	{
		Return(3, 0, 1000);
		StartToMenu();
		Do("focus off");
		Assert.Matches("\\[notification\\] Lives are full: .* in (2799|2800) s", Log);

		Return(4, 0, 100);
		Do("focus off");
		ExtendedPlayerPrefs.SetBool("UnlimitedLives", true);
		Return(3, 0, 1000);
		Do("focus off");
		Assert.Single(Regex.Matches(Log, "\\[notification\\]"));
	}
}
