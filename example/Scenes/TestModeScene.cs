using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// Test mode: a toggle for all combos, an input for one combo and the play button.
public static class TestModeScene
{
	public static void Build()
	{
		MainCamera();
		GameObject canvas = CanvasRoot("TestModeCanvas");
		TestModeScrips test = UI("TestMode", canvas).AddComponent<TestModeScrips>();
		test.testToggle = UI("ComboToggle", canvas, null, 400, 100);
		test.testToggle.AddComponent<Toggle>().isOn = false;
		Label("ComboToggleLabel", test.testToggle, "All combos");
		test.testInput = UI("ComboInput", canvas, null, 400, 100);
		test.testInput.AddComponent<InputField>();
		Label("ComboInputLabel", test.testInput, "Combo");
		UIButton("PlayButton", canvas, test.PlayButtonClicked);
	}
}
