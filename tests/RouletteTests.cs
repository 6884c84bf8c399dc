/*
 * Tests dice, the roulette, the first game's tutorial cards, pausing and the back key by driving a
 * game and reading private state through reflection. Enter grabs the scene's components after each
 * scene load, and Land feeds drops straight into the water without letting them fall. RunUntil
 * steps frames until a condition holds. DropsOf sums a colour over the stored layers and the live
 * water, so a test can check what a roulette cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QUADETRA.Lives;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Dice and the roulette, the first game's tutorial cards, the pause screen and the back key.
public class RouletteTests : GameTest
{
	GamePlayScript game;
	WaterManager manager;
	Water water;
	DropManager drops;

	static T Get<T>(object o, string field)
	{
		// Finds only non-public instance fields declared on the object's runtime type. A wrong
		// name gives a null FieldInfo and so a NullReferenceException, and a wrong T fails the
		// cast.
		return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	List<GameObject> Layers
	{
		// The manager's own list, read again on each access, so counts and contents reflect the
		// current bottle.
		get { return Get<List<GameObject>>(manager, "waterObjects"); }
	}

	static CanManager Cans
	{
		get { return Find<CanManager>("GameScripts"); }
	}

	// From the menu's Play into a game; taps through the first game's tutorial cards unless told not to.
	void Play(bool throughTutorial = true)
	{
		StartToMenu();
		Enter(throughTutorial);
	}

	void Enter(bool throughTutorial)
	{
		Do("click PlayButton");
		RunUntilScene("GamePlayScene");
		// One more step after the scene switch, as StartToMenu takes, before the scene's objects
		// are looked up.
		Engine.Step();
		game = Find<GamePlayScript>("GamePlayUI");
		manager = Find<WaterManager>("WaterManager");
		water = manager.GetComponent<Water>();
		drops = Find<DropManager>("GamePlayScripts");
		if (throughTutorial)
			Do("tap 540 960", "tap 540 960", "tap 540 960");
	}

	// Drops of the given colours land in the water, as a missed drop does.
	void Land(IEnumerable<int> colours)
	{
		foreach (int c in colours)
		{
			GameObject drop = UnityEngine.Object.Instantiate(drops.drop);
			drop.GetComponent<Renderer>().material.color = drops.dropColors[c];
			// DropFell adds the drop to the water at once, and the copy is destroyed straight
			// after. No frames pass, so several drops land within one frame.
			drop.GetComponent<DropScript>().DropFell();
			UnityEngine.Object.Destroy(drop);
		}
	}

	static void RunUntil(Func<bool> done, float seconds = 15)
	{
		// The same 60 steps a second as RunUntilScene. The final assert fails the test if time
		// runs out.
		for (int i = 0; i < seconds * 60 && !done(); i++)
			Engine.Step();
		Assert.True(done());
	}

	// Drops of a colour in the bottle: its layers and the live water.
	int DropsOf(Color c)
	{
		// The live water counts only while a run is in progress and only when it has this colour.
		return Layers.Where(l => l.GetComponent<IndexScript>().GetColor() == c).Sum(l => l.GetComponent<IndexScript>().objectStreakCounter)
			+ (water.dropStreakCounter > 0 && water.water.color == c ? water.dropStreakCounter : 0);
	}

	[Fact]
	public void DiceComeAtTheFirstThresholdThenEachOtherUpToThree()
	{
		Play();
		GamePlayData.InGameParametes p = Find<GamePlayData>("GameScripts").gameParams;
		Image bar = GameObject.FindGameObjectWithTag("RouletteBar").GetComponent<Image>();
		// SetScore adds to the score. Starting from first − 1, adding 3 passes the first threshold
		// by 2, so one die is held and the bar shows 2/other. Before the threshold, the bar shows
		// the share still to go: 1 − 1/first.
		game.SetScore(p.scoreForFirstRoulette - 1);
		Assert.Equal(0, Get<int>(game, "rouletteCounter"));
		Assert.Equal(1 - 1f / p.scoreForFirstRoulette, bar.transform.localScale.x, 4);
		game.SetScore(3);
		Assert.Equal(1, Get<int>(game, "rouletteCounter"));
		Assert.Equal(2f / p.scoreForOtherRoulette, bar.transform.localScale.x, 5);
		game.SetScore(p.scoreForOtherRoulette - 2);
		Assert.Equal(2, Get<int>(game, "rouletteCounter"));
		Assert.True(bar.enabled);
		Assert.False(Cans.IsCanAvailable(CanManager.HIGH_ROLLER));
		// Two more thresholds make three dice. The bar is then disabled and HIGH_ROLLER unlocks.
		game.SetScore(p.scoreForOtherRoulette);
		game.SetScore(p.scoreForOtherRoulette);
		Assert.Equal(3, Get<int>(game, "rouletteCounter"));
		Assert.False(bar.enabled);
		Assert.True(Cans.IsCanAvailable(CanManager.HIGH_ROLLER));
	}

	[Fact]
	public void GameOverWithADieSpinsFromTheTopAndATapClearsTheChosenColour()
	{
		Play();
		game.SetScore(700);
		drops.ClearDropsForGameOver();
		Color x = drops.dropColors[0], y = drops.dropColors[1];
		// Alternating colours make one single-drop layer after another. Drop 20 has colour 0, so
		// the live water on top is colour x, which is why it adds one to xLayers.
		Land(Enumerable.Range(0, 21).Select(i => i % 2));
		RunUntil(() => Get<bool>(game, "roulettePlaying"), 2);
		Assert.Equal(0, Time.timeScale);
		Assert.Empty(GameObject.FindGameObjectsWithTag("DropPrefab"));
		Assert.Equal(0, Get<int>(game, "rouletteCounter"));
		int top = Layers.Count, xLayers = Layers.Count(l => l.GetComponent<IndexScript>().GetColor() == x) + 1 /* the live water */, yDrops = DropsOf(y);
		List<int> steps = new List<int> { Get<int>(manager, "rouletteCounter") };
		for (int i = 0; i < 60 && steps.Count < 3; i++)
		{
			Engine.Step();
			if (Get<int>(manager, "rouletteCounter") != steps.Last())
				steps.Add(Get<int>(manager, "rouletteCounter"));
		}
		// The manager's counter starts at the layer count and drops by one per step, so the spin
		// runs from the top layer down.
		Assert.Equal(new[] { top, top - 1, top - 2 }, steps);
		// Focus loss does not pause while the roulette plays.
		Do("focus off");
		Assert.False(game.pauseScreen.activeSelf);
		// A stopped roulette slows down over nine more steps: stopped on layer 8, it comes round to the live water.
		RunUntil(() => Get<int>(manager, "rouletteCounter") == 8, 3);
		Do("tap 540 960");
		int flashes = 0;
		bool lit = false;
		RunUntil(() =>
		{
			// A frame counts as lit when more than five layers show colour 0's highlight. Each
			// change from unlit to lit is one flash.
			bool now = Layers.Count(l => l.GetComponentInChildren<Renderer>().material.color == drops.highlightedColors[0]) > 5;
			flashes += now && !lit ? 1 : 0;
			lit = now;
			return Get<bool>(game, "rouletteEnded");
		});
		Assert.Equal(3, flashes);
		Assert.Equal(0, DropsOf(x));
		Assert.Equal(yDrops, DropsOf(y));
		// Each cleared layer of x, the live water included, scores 100 on top of the 700.
		Assert.Equal(700 + xLayers * 100, game.GetScore());
		Assert.True(Cans.IsCanAvailable(CanManager.RAIN_MAN));
		Assert.Equal(1, Time.timeScale);
		Engine.Run(2);
		float y0 = -960 + GameObject.Find("Footer").GetComponent<FooterScript>().objectSize.y;
		foreach (IndexScript layer in Layers.Select(l => l.GetComponent<IndexScript>()))
			Assert.Equal(y0 += layer.objectHeight, layer.transform.position.y, 2);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("DropPrefab"));
		drops.ClearDropsForGameOver();
		// Twelve drops of a third colour end the game with no die held, so the popup comes instead
		// of a spin, and focus loss still does not pause.
		Land(Enumerable.Repeat(2, 12));
		RunUntil(() => GameObject.Find("GameOverPopup") != null, 2);
		Do("focus off");
		Assert.False(game.pauseScreen.activeSelf);
	}

	[Fact]
	public void ThreeRedSpinsInARowAwardBetOnRedAndAnEmptiedBottleDieHard()
	{
		Play();
		game.SetScore(700);
		// Together with the 700 these give three dice, one for each spin below.
		game.SetScore(7000);
		game.SetScore(7000);
		for (int spin = 0; spin < 3; spin++)
		{
			Assert.False(Cans.IsCanAvailable(CanManager.ALWAYS_BET_ON_RED));
			drops.ClearDropsForGameOver();
			// Six red cubes; after the first spin, red live water on top of them too.
			Land(Enumerable.Repeat(4, spin == 0 ? 18 : 19));
			RunUntil(() => Get<bool>(game, "roulettePlaying"), 2);
			Do("tap 540 960");
			RunUntil(() => Get<bool>(game, "rouletteEnded"));
			// Every layer is red and red is chosen, so each spin empties the bottle and DIE_HARD
			// unlocks. ALWAYS_BET_ON_RED comes only after the third.
			Assert.Empty(Layers);
			Assert.Equal(0, water.dropStreakCounter);
			Assert.True(Cans.IsCanAvailable(CanManager.DIE_HARD));
		}
		Assert.True(Cans.IsCanAvailable(CanManager.ALWAYS_BET_ON_RED));
	}

	[Fact]
	public void FirstGameShowsThreeTutorialCardsWithTimeStillAndLaterGamesNone()
	{
		Play(false);
		Text score = Find<Text>("GPScoreLabel");
		foreach (GameObject card in new[] { game.Tut1, game.Tut2, game.Tut3 })
		{
			Assert.True(card.activeSelf);
			Assert.Equal("Tutorial", score.text);
			// Time is stopped while a card is up, and the back key does not open the pause screen
			// over it.
			Assert.Equal(0, Time.timeScale);
			Do("key escape");
			Assert.False(game.pauseScreen.activeSelf);
			Do("tap 540 960");
			Assert.False(card.activeSelf);
		}
		Assert.Equal("0", score.text);
		Assert.Equal(1, Time.timeScale);
		Do("click PauseButton", "click QuitButton");
		RunUntilScene("MainMenuScene");
		Enter(false);
		Assert.False(game.Tut1.activeSelf);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeAndTouchesUntilTheResumeClipEndsAndTheBackKeyAndFocusLossPause()
	{
		Play();
		Land(new[] { 0, 0, 0 });
		Engine.Run(1);
		Do("click PauseButton");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Find<Button>("PauseButton").interactable);
		int layers = Layers.Count;
		Assert.NotNull(GameObject.FindGameObjectWithTag("DropPrefab"));
		Do("tap DropPrefab", "swipe IceCube right");
		// While paused, neither the tap nor the swipe reaches the game: no points and no layer
		// removed.
		Assert.Equal(0, game.GetScore());
		Assert.Equal(layers, Layers.Count);
		Do("click ResumeButton");
		// Resume keeps the pause screen up while the clip plays, and half a second later play and
		// touch are back.
		Assert.True(game.pauseScreen.activeSelf);
		Engine.Run(0.5f);
		Assert.False(game.pauseScreen.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Do("swipe IceCube right");
		Assert.Equal(100, game.GetScore());
		Engine.Run(1);
		Do("key escape");
		Assert.True(game.pauseScreen.activeSelf);
		// A second back key resumes just as the button does.
		Do("key escape");
		Engine.Run(0.5f);
		Assert.False(game.pauseScreen.activeSelf);
		Do("focus off");
		Assert.True(game.pauseScreen.activeSelf);
	}

	[Fact]
	public void PauseRestartReloadsTheGameAndQuitGoesToTheMenu()
	{
		Play();
		game.SetScore(50);
		Do("click PauseButton", "click RestartButton");
		Engine.Step();
		GamePlayScript restarted = Find<GamePlayScript>("GamePlayUI");
		Assert.NotSame(game, restarted);
		// Restart gives a new script with score 0, and time runs again even though the pause had
		// stopped it.
		Assert.Equal(0, restarted.GetScore());
		Assert.Equal(1, Time.timeScale);
		Do("click PauseButton", "click QuitButton");
		RunUntilScene("MainMenuScene");
		Assert.Equal(1, Time.timeScale);
	}
}
