using UnityEngine;

// Registers the game's scene builders with the engine under the names the game loads.
public static class Scenes
{
	public static void RegisterAll(bool testMode)
	{
		StartScene.TestMode = testMode;
		Engine.RegisterScene(StartScene.Name, StartScene.Build);
		Engine.RegisterScene("MainMenuScene", MainMenuScene.Build);
		Engine.RegisterScene("GamePlayScene", GamePlayScene.Build);
		Engine.RegisterScene("TestModeScene", TestModeScene.Build);
	}
}
