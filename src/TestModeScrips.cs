/*
 * Test-mode start screen: it refreshes GateReleaseManager's local data on Start and, on Play,
 * writes the chosen combo settings into GamePlayData before loading the gameplay scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TestModeScrips : MonoBehaviour {
	public GameObject testToggle;
	public GameObject testInput;

	void Start(){
		GateReleaseManager.GetInstance().RefreshLocalData( true );
	}

	public void PlayButtonClicked(){
		// Cleared first so a true value from an earlier run does not carry into a single-combo
		// test.
		GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().playAllCombos = false;
		
		if (testToggle.GetComponent<Toggle>().isOn){
			GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().playAllCombos = true;
			GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().comboToRepeat = 0;
		}else{
			string comboToPlay = testInput.GetComponent<InputField>().text;
			
			// Any input that is empty, zero, not a number or outside 1 to the combo count falls
			// back to 0; e.g. with 12 combos, "7" gives 7 while "15" and "abc" give 0.
			if (comboToPlay.Equals(string.Empty) || comboToPlay.Equals("0")){
				GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().comboToRepeat = 0;
			}else{
				int comboId;
				if (int.TryParse(comboToPlay, out comboId)) {
					if (comboId > 0 && comboId <= GateReleaseManager.GetInstance().GetComboCount()){
						GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().comboToRepeat = comboId;
					}else{
						GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().comboToRepeat = 0;
					}
				}else{
					GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().comboToRepeat = 0;
				}
			}
		}

		SceneManager.LoadScene ("GamePlayScene");
	}
}
