/*
 * Pause panel controller. Enabling the panel plays its pause animation, stops time and raises
 * GamePausedEvent. ResumeGame restarts time, raises GameUnPausedEvent, re-enables the pause button
 * and hides the panel. The events are static, so subscribers reach them without a reference to
 * this panel. Restart and quit reset the time scale before loading a scene.
 */
using UnityEngine;

public class PauseScreenScript : MonoBehaviour
{
	public static event System.Action GamePausedEvent;
	public static event System.Action GameUnPausedEvent;

	Animator anim;

	void Awake()
	{
		anim = GetComponent<Animator>();
	}
	void OnEnable()
	{
		anim.SetTrigger("Pause");

		// Freezes scaled time, so FixedUpdate and scaled timers stop while paused.
		Time.timeScale = 0;

		if (GamePausedEvent != null)
		{
			GamePausedEvent();
		}
	}

	public void ResumeClicked()
	{
		// When an exit-tutorial button exists, its click handler runs instead of the unpause
		// animation.
		if (GameObject.FindGameObjectWithTag ("ExitTutorialButton")) {
			GameObject.FindGameObjectWithTag("ExitTutorialButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		} else {
			anim.SetTrigger ("Unpause");
		}
	}
	public void SetPauseButton(bool enabled)
	{
		GameObject.FindGameObjectWithTag ("PauseButton").transform.GetComponent<UnityEngine.UI.Button> ().interactable = enabled;
	}
	/// <summary>
	/// Toggles touch input through the events without changing the time scale.
	/// </summary>
	public void SetTouchEnabled(bool touchEnabled)
	{
		if (touchEnabled)
		{
			if (GameUnPausedEvent != null)
			{
                GameUnPausedEvent();
			}
		}
		else
		{
			if (GamePausedEvent != null)
			{
                GamePausedEvent();
			}
		}
	}
	public void ResumeGame()
	{
		Time.timeScale = 1;
		
		if (GameUnPausedEvent != null)
		{
			GameUnPausedEvent();
		}
		
		GameObject.FindGameObjectWithTag ("PauseButton").transform.GetComponent<UnityEngine.UI.Button> ().interactable = true;
		gameObject.SetActive(false);
	}

	public void RestartClicked()
	{
		GameObject.FindGameObjectWithTag ("GameScripts").GetComponent<CanManager>().CancelExtraDry();
		// Time.timeScale survives scene loads, so it must return to 1 before the next scene
		// starts.
		Time.timeScale=1;

        if (GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().testMode)
            UnityEngine.SceneManagement.SceneManager.LoadScene("TestModeScene");
        else
            UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlayScene");
	}
	public void QuitClicked()
	{
		GameObject.FindGameObjectWithTag ("GameScripts").GetComponent<CanManager>().CancelExtraDry();
		Time.timeScale=1;
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenuScene");
	}
}
