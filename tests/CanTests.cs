/*
 * Exercises CanManager's award rules through the menu, the fridge and the game scene. Tests drive
 * input with Do, call CanManager's check methods directly, and then read whether a can is
 * available, its stored counters, the fridge page texts and the animator flags. Restart quits,
 * writes extra owned-can keys, saves, resets the engine and returns to the menu, so a test can
 * check what a new start keeps. Waiting reads NewCanScript's private animFireCounter through
 * reflection to count cans still queued for the announcement.
 */
using System.Reflection;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The can collection: CanManager's rules for the 25 cans, kept in PlayerPrefs, the new-can counter, and the fridge.
public class CanTests : GameTest
{
	static CanManager Cans
	{
		// The lookup runs on every use, so after a scene load or restart it finds the current
		// object.
		get { return GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>(); }
	}

	// New cans waiting for the new-can animation.
	static int Waiting()
	{
		NewCanScript newCan = GameObject.FindGameObjectWithTag("NewCanCanvas").GetComponent<NewCanScript>();
		// This depends on the private field's name and type; renaming it breaks the read.
		return (int)typeof(NewCanScript).GetField("animFireCounter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(newCan);
	}

	void Menu()
	{
		StartToMenu();
		Engine.Step();
	}

	// A second start on what the first saved, with the given cans owned as an earlier game left them.
	void Restart(params string[] owned)
	{
		// Quit runs first, so anything the game writes on quit is in place before the given keys
		// are set and saved.
		Engine.SendApplicationQuit();
		foreach (string key in owned)
			PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
		Engine.Reset();
		Scenes.RegisterAll(false);
		Menu();
	}

	static bool Shaking(string can)
	{
		Animator animator = Find<Animator>(can);
		return animator.GetBool("ShakeOn") && !animator.GetBool("ShakeOff");
	}

	static bool Pictured(string can)
	{
		GameObject go = GameObject.Find(can);
		// A can counts as shown when its image has the same sprite as its first child's image.
		return go.GetComponent<Image>().sprite == go.transform.GetChild(0).GetComponent<Image>().sprite;
	}

	[Fact]
	public void ShakingTheMenuToTheFullAwardsBubbleZOnceAnnouncedAndKeptAcrossStarts()
	{
		Menu();
		// Six shakes are not enough; the seventh awards the can.
		for (int i = 0; i < 6; i++)
			Do("shake");
		Assert.False(Cans.IsCanAvailable(CanManager.BUBBLE_Z));
		Do("shake");
		Assert.True(Cans.IsCanAvailable(CanManager.BUBBLE_Z));
		Do("run 2");
		Assert.True(Find<Animator>("NewCanCanvas").GetBool("NewCan"));
		// Two seconds on, the NewCan flag is set and the queue is empty again.
		Assert.Equal(0, Waiting());

		Restart();
		Do("click FridgeButton", "run 1");
		Assert.True(Find<Animator>("FridgeButton").GetBool("Pulse"));
		// After a new start, the fridge button pulses; can 18, not yet viewed, shows its picture
		// and shakes, while can 17 does neither.
		Assert.True(Pictured("18") && Shaking("18"));
		Assert.False(Pictured("17") || Shaking("17"));
	}

	[Fact]
	public void TheFridgeSlidesInShowsEachCansPageAndTheLastNewCanStopsThePulse()
	{
		Menu();
		ExtendedPlayerPrefs.SetInt("HighScore", 3200);
		Transform fridge = GameObject.FindGameObjectWithTag("CanFridge").transform;
		// The fridge waits at x 1925 and stands at 0 one second after the button is clicked.
		Assert.Equal(1925, fridge.position.x, 1);
		Do("click FridgeButton", "run 1");
		Assert.Equal(0, fridge.position.x, 1);
		Do("tap 7");
		Assert.Equal("Fly High 10K", Find<Text>("CanName").text);
		Assert.Equal("Achieve highscore of 10,000", Find<Text>("CanDescription").text);
		Assert.Equal("3200/10000", Find<Text>("CanInfo").text);
		// While a page is open, the tap on 17 only closes it. The second tap opens 17's page,
		// whose description is hidden as ???.
		Do("tap 17");
		Assert.Null(GameObject.Find("CanPage"));
		Do("tap 17");
		Assert.Equal("???", Find<Text>("CanDescription").text);
		Do("tap 0 0");
		Assert.Null(GameObject.Find("CanPage"));

		// Score 12000 and Be Proud are awarded here, then the menu is loaded again so the fridge
		// shows them.
		Cans.CheckHighScoreCan(12000);
		Cans.GetBeProudCan();
		SceneManager.LoadScene("MainMenuScene");
		Do("run 1", "click FridgeButton", "run 1");
		fridge = GameObject.FindGameObjectWithTag("CanFridge").transform;
		Assert.True(Pictured("7") && Shaking("7") && Shaking("17"));
		Do("tap 17", "tap 0 0");
		Assert.False(Shaking("17"));
		Assert.True(Cans.isNewCanAvailable());
		Do("tap 7");
		// The progress is capped at the target: a score of 12000 reads as 10000/10000.
		Assert.Equal("10000/10000", Find<Text>("CanInfo").text);
		// Viewing 17 alone leaves a new can pending; only viewing 7 as well clears it and sets
		// StopPulse.
		Assert.False(Cans.isNewCanAvailable());
		Assert.True(Find<Animator>("FridgeButton").GetBool("StopPulse"));
		Do("click FridgeBackButton", "run 1");
		Assert.Equal(1925, fridge.position.x, 1);
	}

	[Fact]
	public void CombosInAGameAwardTheirCansAndPerGameTrackersStartAfresh()
	{
		Menu();
		Do("click PlayButton");
		RunUntilScene("GamePlayScene");
		GamePlayScript game = GameObject.FindGameObjectWithTag("GamePlayUI").GetComponent<GamePlayScript>();
		// Posting a high score of 9999 awards Sharpshooter.
		game.SetScore(9999);
		game.PostHighScore();
		Assert.True(Cans.IsCanAvailable(CanManager.SHARPSHOOTER));
		string[] colours = { "orange", "blue", "yellow", "purple", "red", "white", "green" };
		game.PlayMultiplierAnimation(2, Vector3.zero, "red");
		Assert.False(Cans.IsCanAvailable(CanManager.COMBO_KID));
		for (int i = 0; i < 4; i++)
			game.PlayMultiplierAnimation(5, Vector3.zero, "red");
		Assert.False(Cans.IsCanAvailable(CanManager.HIGH_FIVE));
		// This loop plays multipliers 1, 2, 3, 4, 5, 6 and 9, all red except the 3, which is
		// green. Its x5 is the fifth x5 of this game.
		for (int m = 1; m <= 7; m++)
			game.PlayMultiplierAnimation(m == 7 ? 9 : m, Vector3.zero, m == 3 ? "green" : "red");
		Assert.True(Cans.IsCanAvailable(CanManager.COMBO_KID) && Cans.IsCanAvailable(CanManager.HIGH_FIVE));
		Assert.True(Cans.IsCanAvailable(CanManager.LINE_EM_STRAIGHT) && Cans.IsCanAvailable(CanManager.SEVEN_APP));
		Assert.False(Cans.IsCanAvailable(CanManager.ROYAL_FLUSH));
		game.PlayMultiplierAnimation(3, Vector3.zero, "red");
		Assert.True(Cans.IsCanAvailable(CanManager.ROYAL_FLUSH));

		// Reloading the scene starts a new game, so the earlier combos do not count toward the
		// colour runs below.
		SceneManager.LoadScene("GamePlayScene");
		Engine.Step();
		game = GameObject.FindGameObjectWithTag("GamePlayUI").GetComponent<GamePlayScript>();
		for (int i = 0; i < 6; i++)
		{
			game.PlayMultiplierAnimation(3, Vector3.zero, colours[i]);
			game.PlayMultiplierAnimation(7, Vector3.zero, colours[i]);
		}
		Assert.False(Cans.IsCanAvailable(CanManager.RAINBOW_ROLL) || Cans.IsCanAvailable(CanManager.JACKPOT));
		// After six colours, each played as x3 and x7, the jackpot sum reads 6 and neither can is
		// awarded. The seventh colour, green, awards both, and both wait for the announcement.
		Assert.Equal(6, Cans.GetValueForKey(CanManager.JACKPOT_SUM));
		game.PlayMultiplierAnimation(3, Vector3.zero, "green");
		game.PlayMultiplierAnimation(7, Vector3.zero, "green");
		Assert.True(Cans.IsCanAvailable(CanManager.RAINBOW_ROLL) && Cans.IsCanAvailable(CanManager.JACKPOT));
		Assert.Equal(2, Waiting());
	}

	// Ice cubes poured into the bottle as a full run of each colour (by the game's colour index) leaves them.
	static void Pour(params int[] colours)
	{
		WaterManager water = GameObject.FindGameObjectWithTag("WaterManager").GetComponent<WaterManager>();
		foreach (int colour in colours)
			water.DrawIceCube(Vector3.zero, water.colors[colour], new Vector2(1080, 274));
	}

	[Fact]
	public void TheThreeFlagsInOneGameAwardBonVoyageAndTheRainbowFlagBeProud()
	{
		Menu();
		Do("click PlayButton");
		RunUntilScene("GamePlayScene");
		Engine.Step();
		Pour(1, 5, 4, 0, 4, 1, 2, 2, 0);
		// The flags poured in the game before this reload do not count toward the next game's
		// awards.
		SceneManager.LoadScene("GamePlayScene");
		Do("run 0.1");
		// A flag that follows a partial match of its own colours counts (the second yellow begins the one here).
		Pour(2, 2, 2, 1, 1);
		Assert.False(Cans.IsCanAvailable(CanManager.BON_VOYAGE));
		Pour(1, 5, 4, 0, 4, 1, 2, 2);
		// This full sequence completes the three flags within this one game.
		Assert.True(Cans.IsCanAvailable(CanManager.BON_VOYAGE));
		Pour(3, 3, 1, 6, 2, 0);
		Assert.False(Cans.IsCanAvailable(CanManager.BE_PROUD));
		Pour(4);
		// The rainbow run needs its final colour: the can comes only once colour 4 follows.
		Assert.True(Cans.IsCanAvailable(CanManager.BE_PROUD));
	}

	[Fact]
	public void CountersStreaksAndScoreTiersCountOnAcrossStarts()
	{
		Menu();
		// 9999 is below the first score tier. The 999 orange blocks plus 1 red make 1000 ice
		// blocks and give Ice Man. A false breaks the run of trues.
		Cans.CheckHighScoreCan(9999);
		for (int i = 0; i < 999; i++)
			Cans.CheckIceBlockCan("orange");
		Cans.CheckIceBlockCan("red");
		foreach (bool red in new[] { true, true, false, true, true })
			Cans.CheckBetOnRed(red);
		Assert.True(Cans.IsCanAvailable(CanManager.ICE_MAN));
		Assert.False(Cans.IsCanAvailable(CanManager.FLY_HIGH_10K) || Cans.IsCanAvailable(CanManager.C_BOMB) || Cans.IsCanAvailable(CanManager.ALWAYS_BET_ON_RED));

		Restart();
		// Counts survive the restart: one more orange block gives C Bomb, and one more true gives
		// Always Bet On Red. For the same reason, can 15's page reads 1001/15000 (999 + 1 + 1).
		Cans.CheckIceBlockCan("orange");
		Cans.CheckBetOnRed(true);
		Assert.True(Cans.IsCanAvailable(CanManager.C_BOMB) && Cans.IsCanAvailable(CanManager.ALWAYS_BET_ON_RED));
		Assert.False(Cans.IsCanAvailable(CanManager.RED_DRAGON));
		Cans.CheckHighScoreCan(10000);
		Assert.True(Cans.IsCanAvailable(CanManager.FLY_HIGH_10K));
		Assert.False(Cans.IsCanAvailable(CanManager.FLY_HIGH_20K));
		Cans.CheckHighScoreCan(100000);
		Assert.True(Cans.IsCanAvailable(CanManager.FLY_HIGH_30K));
		Do("click FridgeButton", "run 1", "tap 15");
		Assert.Equal("1001/15000", Find<Text>("CanInfo").text);
		for (int i = 0; i < 13999; i++)
			Cans.CheckIceBlockCan("green");
		Assert.True(Cans.IsCanAvailable(CanManager.ICE_AGE) && Cans.IsCanAvailable(CanManager.LUCKY_JUICE));
	}

	[Fact]
	public void ExtraDryNeedsThreeMinutesWithoutACancelAndKingOfPopComesWithTheLastCan()
	{
		Menu();
		Cans.StartExtraDry();
		Do("run 120");
		Cans.CancelExtraDry();
		Do("run 120");
		Assert.False(Cans.IsCanAvailable(CanManager.EXTRA_DRY));
		Cans.StartExtraDry();
		// The cancel dropped the first 120 s. A fresh run needs 180 s: 179.9 is not enough and
		// 180.1 is.
		Do("run 179.9");
		Assert.False(Cans.IsCanAvailable(CanManager.EXTRA_DRY));
		Do("run 0.2");
		Assert.True(Cans.IsCanAvailable(CanManager.EXTRA_DRY));

		string[] others = { "flyHighTen", "flyHighTwenty", "flyHighThirty", "cBomb", "redDragon", "luckyJuice", "iceMan", "iceAge", "beProud", "rainMan",
			"alwaysBetOnRed", "highRoller", "bonVoyage", "sharpShooter", "bubbleZ", "jackpot", "rainbowRoll", "sevenApp", "lineEmStraight", "royalFlush",
			"dieHard", "highFive" };
		// The 22 keys here plus Extra Dry make 24 owned cans. Combo Kid makes 25 and brings King
		// of Pop, so two cans wait for the announcement.
		Restart(others);
		Assert.False(Cans.IsCanAvailable(CanManager.KING_OF_POP));
		Cans.GetComboKid();
		Assert.True(Cans.IsCanAvailable(CanManager.KING_OF_POP));
		Assert.Equal(2, Waiting());
	}
}
