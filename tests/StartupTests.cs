/*
 * Tests for start-up and the main menu, each driving the game through the test engine. Most tests
 * reach the menu, send input with Do, step frames, then check scene objects, the two prefs stores
 * and the captured Log text. Restart simulates quitting and relaunching on the saved prefs, so
 * tests that check persistence depend on its fixed order of calls. Prefs and EventListener's
 * static events are shared state, so the event test removes its handlers in finally.
 */
using System;
using System.Collections.Generic;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Start-up and the main menu's own buttons: loading screen, mute, more games, how-to-play pages, shake, back key,
// logging and the native app-state messages.
public class StartupTests : GameTest
{
	/// <summary>
	/// Key passed to SecurePlayerPrefs for the game's secure values; the FirstLaunch read below
	/// passes a different one.
	/// </summary>
	const string Key = "SECURE_PREFS_KEY";

	// A second start of the game on the prefs the first one saved.
	void Restart()
	{
		// Quit goes first so that anything written on quit is included in the Save that follows.
		Engine.SendApplicationQuit();
		PlayerPrefs.Save();
		Engine.Reset();
		// false registers the normal scenes; the test-mode tests pass true so that Play leads to
		// TestModeScene.
		Scenes.RegisterAll(false);
		StartToMenu();
	}

	[Fact]
	public void LoadingScreenPlaysTipsGrowsTheBarAndOpensTheMenuOnce()
	{
		// Starting from 6 makes the loading screen show tip 6 first; the asserts below see tip 1
		// at half load and a stored 2.
		ExtendedPlayerPrefs.SetInt("Tutorial", 6);
		Engine.Start(StartScene.Name);
		Animator tips = Find<Animator>("GameLoad");
		RectTransform bar = Find<RectTransform>("LoadingBar");
		Assert.True(tips.GetBool("Tut6"));
		float width = 0;
		// The 60-frame cap stops a stuck load from looping forever; width keeps the bar's last
		// size seen before the scene changed.
		while (Engine.ActiveSceneName == StartScene.Name && Time.frameCount < 60)
		{
			width = bar.sizeDelta.x;
			Engine.Step();
		}
		Assert.True(tips.GetBool("Tut1"), "second tip at 50 %");
		Assert.Equal(2, ExtendedPlayerPrefs.GetInt("Tutorial", 0));
		// Bounds are a tenth and all of 725.
		Assert.InRange(width, 72.5f, 725f);
		RunUntilScene("MainMenuScene");
		Engine.Step();
		// The first launch's sign-in marks the app as left; the launch interstitial's ask consumes that mark.
		Assert.Equal(1, SecurePlayerPrefs.GetInt("FirstLaunch", 0, "Selmeto"));
		Assert.Equal(0, SecurePlayerPrefs.GetInt("OutFromAppForActions", 1, Key));
		Assert.Contains("ShowBanner fired", Log);
		Assert.Contains("[billing] restore", Log);

		// Reloading the start scene must not duplicate the persistent objects, so each tag has to
		// match exactly one object.
		SceneManager.LoadScene(StartScene.Name);
		Engine.Step();
		Assert.Single(GameObject.FindGameObjectsWithTag("GameScripts"));
		Assert.Single(GameObject.FindGameObjectsWithTag("OpenIABManager"));
	}

	[Fact]
	public void OldSavedValuesAreCopiedOnceAndTheMenuShowsTheBest()
	{
		// Each old value is its key's length, so HighScore becomes 9, which is the label shown
		// below.
		foreach (string key in new[] { "HighScore", "FacebookGameCounter", "LastFacebookHighScore", "TutorialWatched", "numOfLaunches" })
			SecurePlayerPrefs.SetInt(key, key.Length, Key);
		SecurePlayerPrefs.SetInt("AdsFree", 1, Key);
		StartToMenu();
		Assert.Equal("9", Find<Text>("HighScoreLabel").text);
		foreach (string key in new[] { "FacebookGameCounter", "LastFacebookHighScore", "TutorialWatched", "numOfLaunches" })
			Assert.Equal(key.Length, ExtendedPlayerPrefs.GetInt(key, 0));
		Assert.True(Cockpit.AdsFree);

		// Once copied, the old secure store is not read again: its 5000 loses to the 120 after the
		// relaunch.
		SecurePlayerPrefs.SetInt("HighScore", 5000, Key);
		ExtendedPlayerPrefs.SetInt("HighScore", 120);
		Restart();
		Assert.Equal("120", Find<Text>("HighScoreLabel").text);
	}

	[Fact]
	public void MuteFlipsTheVolumeAndTheNextStartKeepsIt()
	{
		StartToMenu();
		Do("click SoundOffButton");
		Assert.Equal(0f, AudioListener.volume);
		Restart();
		Assert.Equal(0f, AudioListener.volume);
		Do("click SoundOnButton");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1f, ExtendedPlayerPrefs.GetFloat("SoundOn", 0));
		// Unmuting brings the mute button back.
		Assert.NotNull(GameObject.Find("SoundOffButton"));
	}

	[Fact]
	public void MoreGamesOpensTheStoreOnlineElseTheDialog()
	{
		// Connectivity is real, so one flag predicts which branch runs, and both outcomes are
		// checked against it.
		bool online = new InternetChecker().IsOnline();
		StartToMenu();
		Do("click MoreGamesButton");
		Assert.Equal(online, Log.Contains("[url] https://play.google.com/store/apps/dev?id="));
		Assert.Equal(!online, Log.Contains("No internet connection"));
		Assert.Equal(1, SecurePlayerPrefs.GetInt("OutFromAppForActions", 0, Key));

		SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, Key);
		// A fresh button outside the menu: online it marks the app as left and logs a URL that
		// keeps the placeholder id; offline it marks nothing.
		new GameObject("Twin").AddComponent<MoreGameButtonScript>().ButtonClicked();
		Assert.Equal(online ? 1 : 0, SecurePlayerPrefs.GetInt("OutFromAppForActions", 0, Key));
		Assert.Equal(online, Log.Contains("YOUR_DEVELOPER_ID"));
	}

	[Fact]
	public void HowToPlayPagesSnapByDirectionOrToTheNearestAfterAHold()
	{
		StartToMenu();
		Do("click HowToPlayButton");
		Animator pages = Find<Animator>("HowToPlay");
		// A leftward drag from x 900 to 300 advances half a step on the Page parameter; the
		// reverse drag goes back.
		Do("drag 900 300 900", "run 1");
		Assert.Equal(0.5f, pages.GetFloat("Page"));
		Do("drag 900 300 900", "run 1");
		Assert.Equal(1f, pages.GetFloat("Page"));
		Do("drag 300 900 900", "run 1");
		Assert.Equal(0.5f, pages.GetFloat("Page"));

		// Held still for more than 5 frames, then dragged right by 400: back to the nearest page.
		Input.SetMouse(new Vector3(300, 900), true, false);
		// The pointer is held still long enough to count as a hold, so release snaps to the
		// nearest page rather than by direction.
		Engine.Run(0.2f);
		Input.SetMouse(new Vector3(700, 900), false, false);
		Engine.Step();
		Input.SetMouse(new Vector3(700, 900), false, true);
		Engine.Run(1);
		Assert.Equal(0.5f, pages.GetFloat("Page"));
		Do("drag 300 700 900", "run 1");
		Assert.Equal(0f, pages.GetFloat("Page"));
	}

	[Fact]
	public void ShakesRaiseTheBubblesThenAwardBubbleZ()
	{
		StartToMenu();
		Do("run 1");
		ParticleSystem bubbles = Find<ParticleSystem>("Bubbles");
		CanManager cans = GameObject.Find("GameScripts").GetComponent<CanManager>();
		Do("shake");
		// Emission climbs 25 per shake to 100 after six shakes; only the seventh shake unlocks
		// BUBBLE_Z.
		Assert.Equal(25f, bubbles.emissionRate);
		for (int i = 0; i < 5; i++)
			Do("shake");
		Assert.Equal(100f, bubbles.emissionRate);
		Assert.False(cans.IsCanAvailable(CanManager.BUBBLE_Z));
		Do("shake");
		Assert.True(cans.IsCanAvailable(CanManager.BUBBLE_Z));
		// Slot 17's child image must show the same sprite as the can itself.
		GameObject can = GameObject.FindGameObjectWithTag("CanFridge").GetComponent<FridgeScript>().canArray[17];
		Assert.Same(can.transform.GetChild(0).GetComponent<Image>().sprite, can.GetComponent<Image>().sprite);
	}

	[Fact]
	public void BackKeyInTheMenuQuits()
	{
		StartToMenu();
		Assert.DoesNotContain("[quit]", Log);
		Do("key escape");
		Assert.Contains("[quit]", Log);
	}

	[Fact]
	public void LoggerReachesTheAndroidLogWithTheSettingsTag()
	{
		StartToMenu();
		// Startup logging goes out through the Android log call, tagged with the settings' name.
		Assert.Contains("[android] android.util.Log.d(\"SodaDrops\", \"GameParameters parsing successful :)\")", Log);
		// A message that is not a string is logged as its text.
		QUADETRA.QUADETRALogger.Logger.e(404);
		Assert.Contains("[android] android.util.Log.e(\"SodaDrops\", \"404\")", Log);
	}

	[Fact]
	public void EventListenerTurnsNativeAppStateMessagesIntoEvents()
	{
		List<string> heard = new List<string>();
		Action background = () => heard.Add("background"), back = () => heard.Add("back"), resign = () => heard.Add("resign"), active = () => heard.Add("active");
		EventListener.ApplicationDidEnterBackgroundEvent += background;
		EventListener.ApplicationDidBecomeActiveAfterBackgroundEvent += back;
		EventListener.ApplicationWillResignActiveEvent += resign;
		EventListener.ApplicationDidBecomeActiveEvent += active;
		try
		{
			StartToMenu();
			// The four calls, in this order, must raise the four events in the order of the list
			// asserted below.
			Do("pause on", "pause off", "focus off", "focus on");
			Assert.Equal(new[] { "background", "back", "resign", "active" }, heard);
		}
		finally
		{
			// The events are static, so handlers left attached would fire during later tests.
			EventListener.ApplicationDidEnterBackgroundEvent -= background;
			EventListener.ApplicationDidBecomeActiveAfterBackgroundEvent -= back;
			EventListener.ApplicationWillResignActiveEvent -= resign;
			EventListener.ApplicationDidBecomeActiveEvent -= active;
		}
	}
}
