using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh as the host does: a clean engine, new saved prefs, the stand-ins signed out and
// unpaid, the scenes registered; the game's printed log is captured.
public abstract class GameTest : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Engine.Reset();
		while (AdStandIns.AdStandIns.CloseShowingAd())
		{
		}
		Facebook.FB.Logout();
		OnePF.OpenIAB.ClearTestPurchases();
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");
		Console.SetOut(output);
		Scenes.RegisterAll(false);
		// The game's lives relay is kept for the whole process; the engine's reset destroyed it, as a new start would.
		_ = QUADETRA.QUADETRAUtils.SingletonGO<QUADETRA.Lives.LivesController>.Instance;
		Engine.SendApplicationPause(false);
		// It also keeps the lives of the last test in memory: spend a left-over extra life, then refill (which ends the
		// extra life's wait), as a fresh install starts.
		QUADETRA.Lives.LivesManager lives = QUADETRA.Lives.LivesFactory.Get(QUADETRA.Lives.LivesIdentifiers.Main);
		if (lives.CanConsumeExtraLife())
			lives.ConsumeLives(1);
		lives.RefillLives();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(PlayerPrefs.FilePath);
	}

	// What the game printed so far.
	protected string Log
	{
		get { return output.ToString(); }
	}

	// The host's commands, one a line, as a player types them.
	protected void Do(params string[] commands)
	{
		foreach (string command in commands)
			Assert.True(Program.Command(command.Split(' ')), "bad command: " + command);
	}

	// The start scene, then the main menu once the loading screen hands over.
	protected void StartToMenu()
	{
		Engine.Start(StartScene.Name);
		RunUntilScene("MainMenuScene");
		Engine.Step();
	}

	protected void RunUntilScene(string scene, float seconds = 10)
	{
		for (int i = 0; i < seconds * 60 && Engine.ActiveSceneName != scene; i++)
			Engine.Step();
		Assert.Equal(scene, Engine.ActiveSceneName);
	}

	protected static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		return go.GetComponent<T>();
	}
}
