using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TestModeTests : GameTest
{
	// From the menu in test mode to the game with the given choice, past the first game's tutorial cards.
	void PlayTestMode(params string[] choice)
	{
		Scenes.RegisterAll(true);
		StartToMenu();
		Do("click PlayButton");
		RunUntilScene("TestModeScene");
		Play(choice);
		Do("tap 540 960", "tap 540 960", "tap 540 960");
	}

	void Play(string[] choice)
	{
		Do(choice);
		Do("click PlayButton");
		RunUntilScene("GamePlayScene");
	}

	// Each change of the test labels and the game time it came at, tapping every drop so the water stays low.
	List<string> Labels(float seconds, List<float> at = null)
	{
		List<string> seen = new List<string>();
		for (float end = Time.time + seconds; Time.time < end;)
		{
			Engine.Step();
			foreach (GameObject drop in GameObject.FindGameObjectsWithTag("DropPrefab"))
			{
				Vector3 p = Camera.main.WorldToScreenPoint(drop.transform.position);
				Do("tap " + p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture));
			}
			string labels = Find<Text>("GateLabel").text + "|" + Find<Text>("LevelLabel").text + "|" + Find<Text>("ComboLabel").text;
			if (labels != "||" && (seen.Count == 0 || seen[seen.Count - 1] != labels))
			{
				seen.Add(labels);
				at?.Add(Time.time);
			}
		}
		return seen;
	}

	[Fact]
	public void AllCombosCycleWrapToOneWithATwoSecondGapAfterEachPass()
	{
		PlayTestMode("click ComboToggle");
		List<float> at = new List<float>();
		Assert.Equal(new[] { "Gate: |Level: 2|Combo: 1", "Gate: |Level: 3|Combo: 2", "Gate: |Level: 4|Combo: 3",
			"Gate: |Level: 6|Combo: 4", "Gate: |Level: 7|Combo: 5", "Gate: |Level: 2|Combo: 1" }, Labels(24, at));
		// A pass lasts its drops' TTNs with the last one's replaced by 2 s: 0.4+0.4+0.8+0.4+0.4+2.
		Assert.InRange(at[1] - at[0], 4.35f, 4.45f);
	}

	[Fact]
	public void TheInputReplaysOneComboAndAnythingElsePlaysTheGates()
	{
		PlayTestMode("type ComboInput 3");
		Assert.Equal(new[] { "Gate: |Level: 4|Combo: 3" }, Labels(12));
		foreach (string input in new[] { "", "0", "x", "6", "-1" })
		{
			Do("click PauseButton", "click RestartButton");
			RunUntilScene("TestModeScene");
			Play(new[] { "type ComboInput " + input });
			Assert.Matches("^Gate: [0-9]+\\|Level: [0-9]+\\|Combo: None$", Labels(1)[0]);
		}
	}
}
