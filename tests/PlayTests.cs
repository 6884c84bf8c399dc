/*
 * Plays whole games through the host's commands and checks score, the water's layers, gate data,
 * spawn spacing and the game-over popup. Play() goes from the menu into a game and clears the
 * tutorial cards. Miss and Swipe build the bottle drop by drop, and Layers and WaterY read it
 * back. The lives manager is the process-wide one, so lives are compared before and after an
 * action rather than against fixed counts.
 */
using System;
using System.Linq;
using QUADETRA.Lives;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static System.FormattableString;

// Playing a game: drops, taps, water, ice cubes, swipe combos, score and game over.
public class PlayTests : GameTest
{
	/// <summary>
	/// Looked up again on every read, so after Play Again reloads the scene it returns the new
	/// script instead of the destroyed one.
	/// </summary>
	GamePlayScript Game => Find<GamePlayScript>("GamePlayUI");

	readonly LivesManager lives = LivesFactory.Get(LivesIdentifiers.Main);

	// From the menu's Play past the three tutorial cards.
	void Play(Action atMenu = null)
	{
		StartToMenu();
		// Runs after the menu is reached and before Play is clicked, so prefs written here are in
		// place when the game scene starts. Null skips it.
		atMenu?.Invoke();
		Do("click PlayButton");
		RunUntilScene("GamePlayScene");
		Do("tap 0 0", "tap 0 0", "tap 0 0");
	}

	void TapAt(Vector3 world, float dx = 0)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// A drag from x to x+dx at one height: dx 0 is a tap and a positive dx is a swipe to the
		// right. Invariant keeps the numbers in the command free of the current culture's decimal
		// separator.
		Do(Invariant($"drag {p.x} {p.x + dx} {p.y}"));
	}

	// The drop manager stopped, then drops of the given colours (DropManager's indexes) fall from where it
	// releases them into the water, one by one.
	void Miss(params int[] colours)
	{
		DropManager drops = Find<DropManager>("GamePlayScripts");
		drops.ClearDropsForGameOver();
		foreach (int c in colours)
		{
			DropScript drop = UnityEngine.Object.Instantiate(drops.drop, new Vector3(0, 760, 0), Quaternion.identity).GetComponent<DropScript>();
			drop.GetComponent<Renderer>().material.color = drops.dropColors[c];
			// Steps at most 300 frames (five seconds at the 60 steps a second RunUntilScene
			// assumes) until the drop reports WasTouched, then half a second more, so each drop is
			// handled before the next is spawned.
			for (int i = 0; i < 300 && !drop.WasTouched(); i++)
				Engine.Step();
			Engine.Run(.5f);
		}
	}

	void Swipe(int colour)
	{
		Color c = Find<DropManager>("GamePlayScripts").dropColors[colour];
		// Takes the last cube of that colour in FindGameObjectsWithTag order and drags 300 pixels
		// right from its collider's centre. With no cube of that colour, Last throws.
		TapAt(GameObject.FindGameObjectsWithTag("IceCube").Last(g => g.GetComponent<IceCubeScript>().materialColor == c).GetComponent<Collider2D>().bounds.center, 300);
	}

	// The bottle as the host's `show` lists it, bottom to top.
	string Layers()
	{
		int from = Log.Length;
		Do("show");
		// Only the output of this show is read, because the log length is taken first. The first
		// 24 characters of the layers line are a fixed lead and are cut off.
		return Log.Substring(from).Split('\n').First(l => l.StartsWith("layers")).Substring(24).Trim();
	}

	float WaterY() => Find<Water>("WaterManager").transform.position.y;

	[Fact]
	public void AGameGoesFromPlayToTheGameOverPopupAndPlaysAgain()
	{
		Play();
		Engine.Run(1);
		GameObject drop = GameObject.FindGameObjectWithTag("DropPrefab");
		Color colour = drop.GetComponent<Renderer>().material.color;
		Do("tap DropPrefab");
		Assert.Equal(3, Game.GetScore());
		Assert.Equal("+3", Find<Text>("FloaterText").text);
		Assert.Equal(colour, GameObject.FindGameObjectsWithTag("FingerTrailObject").Last().GetComponent<TrailRenderer>().material.GetColor("_EmisColor"));

		// A player taps every drop whose colour differs from the water's run, until it freezes.
		Water water = Find<Water>("WaterManager");
		// Up to a minute of steps. A drop is tapped only while a run is in the water, once it is
		// below y 500, and only when its colour differs from the run's, so only same-coloured
		// drops fall in and the run grows until it freezes.
		for (int i = 0; i < 3600 && GameObject.FindGameObjectWithTag("IceCube") == null; i++)
		{
			drop = GameObject.FindGameObjectsWithTag("DropPrefab").FirstOrDefault(d => !d.GetComponent<DropScript>().WasTouched() && d.transform.position.y < 500 && water.dropStreakCounter > 0 && d.GetComponent<Renderer>().material.color != water.water.color);
			if (drop == null)
				Engine.Step();
			else
				TapAt(drop.transform.position);
		}
		Engine.Run(.5f);
		int before = Game.GetScore();
		Do("swipe IceCube right");
		// One single-run cube swiped alone is worth 100.
		Assert.Equal(before + 100, Game.GetScore());

		GameOverPopUpScript popup = Find<GameOverPopUpScript>("GameOverCanvas");
		for (int i = 0; i < 3600 && !popup.GameOverCanvas.activeInHierarchy; i++)
			Engine.Step();
		int score = Game.GetScore();
		Assert.Equal(score.ToString(), popup.ScoreLabel.text);
		Assert.Equal(score.ToString(), popup.BestScoreLabel.text);
		Assert.True(popup.NewBestSprite.activeSelf && popup.ShareButton.activeSelf);
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("iceCounter"));
		Assert.Contains("[facebook] event High Score 100\n", Log);
		Assert.Contains("[social] report score " + score + " to ", Log);

		Do("click ShareButton");
		Assert.Contains("[facebook] feed", Log);
		// An extra life counts as one more, so the check holds whether Play Again spends a regular
		// life or the extra one.
		int left = lives.GetCurrentLives() + (lives.CanConsumeExtraLife() ? 1 : 0);
		Do("click PlayAgainButton");
		Assert.Equal(left - 1, lives.GetCurrentLives() + (lives.CanConsumeExtraLife() ? 1 : 0));
		Assert.Equal(1, SecurePlayerPrefs.GetInt("G", 0, "SECURE_PREFS_KEY"));
		Assert.Equal("GamePlayScene", Engine.ActiveSceneName);
		Assert.Equal(0, Game.GetScore());
		Assert.False(Game.Tut1.activeSelf);
	}

	[Fact]
	public void GatesComeFromTheTableAndDropsKeepAwayFromRecentPositions()
	{
		Play();
		// Launches 1 and 2 start at gate 0, later ones at gate 1; the first gate played is the next one.
		GateReleaseManager gates = GateReleaseManager.GetInstance();
		PlayerPrefs.DeleteKey("numOfLaunches");
		int[] first = Enumerable.Range(0, 3).Select(_ =>
		{
			gates.RefreshLocalData(false);
			return gates.GetNextGate().dropMin;
		}).ToArray();
		Assert.Equal(new[] { 3, 3, 4 }, first);
		// Gates 3..11 (the last: 10-14 drops of 7 colours), then the last one again, never a missing one.
		Assert.Equal(new[] { 7, 0, 8, 9, 0, 10, 12, 0, 14, 14, 14, 14 }, Enumerable.Range(0, 12).Select(_ => gates.GetNextGate().dropMax));
		Assert.Equal(7, gates.GetNextGate().Colors);

		PositionGenerator positions = Find<PositionGenerator>("GamePlayScripts");
		// With slot = 540/51 ≈ 10.59, each point must lie within 540 − 6·slot ≈ 476.5 of the
		// centre. Each point must also be more than 10 slots (≈ 105.9) from both of the two before
		// it. The .01 absorbs float error.
		float[] x = Enumerable.Range(0, 300).Select(_ => positions.GetSpawnPoint()).ToArray();
		float slot = 540f / 51;
		for (int i = 0; i < x.Length; i++)
		{
			Assert.InRange(Math.Abs(x[i]), 0, 540 - 6 * slot + .01f);
			for (int j = Math.Max(0, i - 2); j < i; j++)
				Assert.True(Math.Abs(x[i] - x[j]) > 10 * slot + .01f, "drop " + i + " too near " + j);
		}
	}

	[Fact]
	public void MissedDropsRaiseTheWaterAndARunFreezesIntoACube()
	{
		Play();
		Miss(0, 0);
		// Each missed drop raises the water by a third of 274. Two drops put it at 120 + 182.67 =
		// 302.67, and five drops at 576.67.
		float step = 274f / 3;
		Assert.Equal("water orange 2/3", Layers());
		Assert.Equal(120 + 2 * step, WaterY(), 2);
		Miss(1);
		Assert.Equal("wave orange x2, water blue 1/3", Layers());
		Miss(1, 1);
		// The third blue drop completes a run of three, which freezes into a cube.
		Assert.Equal("wave orange x2, cube blue \"Swipe\"", Layers());
		Assert.Equal(120 + 5 * step, WaterY(), 2);
		Assert.Equal(0, Game.GetScore());
	}

	[Fact]
	public void SwipesScoreByTheBlockWithBadgeSlowMotionAndLabels()
	{
		Play();
		Miss(0, 0, 0, 0, 0, 0, 0, 0, 0);
		Assert.Equal("cube orange \"Swipe\", cube orange \"Mega\", cube orange \"Super\"", Layers());
		Swipe(0);
		// Three cubes in one swipe score 3 × 3 × 100 = 900.
		Assert.Equal(900, Game.GetScore());
		Assert.Equal("900", Find<Text>("GPScoreLabel").text);
		Assert.Equal(.7f, Time.timeScale);
		Assert.True(GameObject.Find("MultiplierBadges/3").GetComponent<Renderer>().enabled);
		Engine.Run(1.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("empty", Layers());
		Assert.True(Game.HasRoulette());
		Assert.Equal(200f / 7000, GameObject.FindGameObjectWithTag("RouletteBar").transform.localScale.x, 4);

		// Up to x7 the points grow with N squared, above it N x 7; the badge stops at 7.
		Game.PlayMultiplierAnimation(7, Vector3.zero, "orange");
		// Worked through: 7 gives 7² × 100 = 4900, and 9 gives 9 × 7 × 100 = 6300.
		Assert.Equal(900 + 4900, Game.GetScore());
		Game.PlayMultiplierAnimation(9, Vector3.zero, "orange");
		Assert.Equal(900 + 4900 + 6300, Game.GetScore());
		Assert.True(GameObject.Find("MultiplierBadges/7").GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void LayersSlideDownAndSameColourWavesMerge()
	{
		Play();
		float step = 274f / 3;
		// The top cube goes: the wave below joins the live water of its colour.
		Miss(0, 1, 1, 1, 0);
		Swipe(1);
		Engine.Run(1);
		Assert.Equal("water orange 2/3", Layers());
		Assert.Equal(120 + 2 * step, WaterY(), 2);
		// A cube between two waves of one colour goes: together they make a full run, a cube.
		Miss(4, 4, 4, 0, 3);
		Assert.Equal("wave orange x2, cube red \"Swipe\", wave orange x1, water purple 1/3", Layers());
		Swipe(4);
		Engine.Run(1);
		Assert.Equal("cube orange \"Swipe\", water purple 1/3", Layers());
		Assert.Equal(120 + 4 * step, WaterY(), 2);
		// Short of a run they stay one wave.
		Miss(1, 1, 1, 3, 4);
		Swipe(1);
		Engine.Run(1);
		Assert.Equal("cube orange \"Swipe\", wave purple x2, water red 1/3", Layers());
		Assert.Equal(120 + 6 * step, WaterY(), 2);
	}

	[Fact]
	public void TheGameEndsWhenTheWaterReachesTheScoreBar()
	{
		Play(() =>
		{
			PlayerPrefs.SetInt("HighScore", 5000);
			PlayerPrefs.SetInt("FacebookGameCounter", 4);
		});
		GameOverPopUpScript popup = Find<GameOverPopUpScript>("GameOverCanvas");
		// Seventeen blue misses leave the game running, and the eighteenth brings the water to the
		// bar.
		Miss(Enumerable.Repeat(1, 17).ToArray());
		Assert.False(popup.GameOverCanvas.activeInHierarchy);
		Assert.DoesNotContain("[social]", Log);
		Miss(1);
		Assert.True(popup.GameOverCanvas.activeInHierarchy);
		Assert.Equal("0", popup.ScoreLabel.text);
		Assert.Equal("5000", popup.BestScoreLabel.text);
		Assert.False(popup.NewBestSprite.activeSelf);
		Assert.Equal(5000, PlayerPrefs.GetInt("HighScore"));
		// Exactly one of the four offer buttons shows at this game over.
		Assert.Equal(1, new[] { popup.ShareButton, popup.WatchVideoButton, popup.BuyUnlimitedButton, popup.BuyUnlimitedNoAddsButton }.Count(b => b.activeSelf));
		// The preset count of 4 plus this game gives 5.
		Assert.Contains("[facebook] event Games Played 5\n", Log);
		Assert.DoesNotContain("High Score", Log);
		Do("click HomeButton");
		RunUntilScene("MainMenuScene");
		Engine.Step();
		Assert.Equal("5000", Find<Text>("HighScoreLabel").text);
	}
}
