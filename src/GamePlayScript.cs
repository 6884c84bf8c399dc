/*
 * Runs one round of play: scoring, dice earned from score, the roulette sequence, multiplier
 * combos, the first-game tutorial and pausing. Points come in through PlayMultiplierAnimation or
 * SetScore. SetScore updates every label tagged GPScoreLabel, copies the total into
 * GamePlayData.gameScore and fills a progress bar toward the next die. Up to three dice can be
 * held. PlayRoulette spends one die and freezes time. A touch calls StopRoulette, and
 * HighlightedDestroyed resumes play. Awake pulls the scoring values from GamePlayData, and
 * PostHighScore hands the final score back to it at game over.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAUtils;
using QUADETRA.QUADETRAExtendedPlayerPrefs;


public class GamePlayScript : MonoBehaviour {
	/// <summary>
	/// These three starting values are replaced in Awake by the values from gameParams.
	/// </summary>
	public int scoreForSwipe = 50;
	public int firstRouletteScore = 1000;
	public int otherRouletteScore = 10000;
	/// <summary>
	/// True when no roulette is in progress. It blocks a second PlayRoulette and stops the pause
	/// screen from opening on focus loss mid-roulette.
	/// </summary>
	bool rouletteEnded = true;
	bool newRecord = false;
	bool highScoreReached = false;
	bool roulettePlaying = false;
	
	int score = 0;
	/// <summary>
	/// Dice held, from 0 to 3. The value picks the object tagged "Die1" to "Die3" to animate.
	/// </summary>
	int rouletteCounter;
	int highScore;
	
	public GameObject floater;
	bool gotFirstRoulette = false;
	
	bool gameOver = false;
	/// <summary>
	/// Points gathered toward the next die; whatever is left after earning one carries over.
	/// </summary>
	int rouletteScoreCounter;
	CanManager canManager;
	GameObject rouletteBar;
	
	public AudioSource GainRoulette;
	public AudioSource[] Swipes;
	public AudioSource RoulleteSplash;

	public GameObject pauseScreen;
	public GameObject pauseButton;
	
	public GameObject GateLabel;
	public GameObject LevelLabel;
	public GameObject ComboLabel;
	public GameObject RouletteArrows;
	
	public GameObject Tut1;
	public GameObject Tut2;
	public GameObject Tut3;
	bool tutorialMode = false;
	
	void Awake(){
		highScore = ExtendedPlayerPrefs.GetInt("HighScore", 0);
		// A stored high score of 0 counts as already reached, so the first-ever game never plays
		// the new-record animation.
		if (highScore == 0) {
			highScoreReached = true;
		}	

		// Reads gameParams, so GamePlayData.Awake must already have filled it.
		GamePlayData.InGameParametes inGameParams = GameObject.FindGameObjectWithTag ("GameScripts").GetComponent<GamePlayData>().gameParams;
		canManager = GameObject.FindGameObjectWithTag ("GameScripts").GetComponent<CanManager>();
		canManager.GameStartReset();
		
		scoreForSwipe = inGameParams.scoreForWave;
		firstRouletteScore = inGameParams.scoreForFirstRoulette;
		otherRouletteScore = inGameParams.scoreForOtherRoulette;
		rouletteBar = GameObject.FindGameObjectWithTag("RouletteBar");
	}

	void Start() 
	{
		GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().gameScore = 0;

		if (GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().testMode) {
			GateLabel.SetActive(true);
			LevelLabel.SetActive(true);
			ComboLabel.SetActive(true);	
		}
		
		// Show tut for first game
		if (ExtendedPlayerPrefs.GetInt("TutorialWatched", 0) == 0) {
			ExtendedPlayerPrefs.SetInt("TutorialWatched", 1);
			ExtendedPlayerPrefs.Flush();

			// Gameplay freezes while the tutorial is shown. Update still moves between tutorial
			// steps because input polling does not depend on timeScale.
			Time.timeScale = 0f;
			tutorialMode = true;
			pauseButton.SetActive(false);
		
			GameObject[] labels = GameObject.FindGameObjectsWithTag("GPScoreLabel");

			foreach (GameObject label in labels) {
				label.GetComponent<Text>().text = "Tutorial";
			}

			Tut1.SetActive(true);
		}
	}
	
	public void UpdateTestLabels(bool comboTest) {
		GateLabel.GetComponent<Text>().text = "Gate: " + GateReleaseManager.GetInstance().GetCurrentGate();
		LevelLabel.GetComponent<Text>().text = "Level: " + GateReleaseManager.GetInstance().GetCurrentComboLevel(comboTest);
		ComboLabel.GetComponent<Text>().text = "Combo: " + GateReleaseManager.GetInstance().GetCurrentCombo(comboTest);
	}

	void OnApplicationFocus(bool focusStatus) {
		// Opens the pause screen on focus loss only when it is not already open, no roulette is
		// running, the pause button is interactable and the game is not over.
		if (!focusStatus && !pauseScreen.activeSelf && rouletteEnded && GameObject.FindGameObjectWithTag("PauseButton").transform.GetComponent<Button>().interactable && !gameOver) {
			pauseScreen.GetComponent<PauseScreenScript>().SetPauseButton(false);
			pauseScreen.SetActive(true);
		}
	}

	public void AddRoulette() 
	{
		// The count stops at three dice; a fourth earned die is dropped.
		if (rouletteCounter < 3) 
		{
			rouletteCounter++;
		
			if (rouletteCounter > 0) 
			{
				GameObject.FindGameObjectWithTag("Die" + rouletteCounter).GetComponent<Animator>().SetTrigger("EarnDice");
				GainRoulette.Play();
				// Holding all three dice unlocks the HighRoller can.
				if (rouletteCounter == 3) {
					canManager.GetHighRoller();
				}
			}
		}
	}
	
	public void RemoveRoulette() 
	{
		if (rouletteCounter > 0) 
		{
			// Plays the remove animation on the highest die held before the count goes down.
			if (rouletteCounter <= 3) {
				GameObject.FindGameObjectWithTag("Die" + rouletteCounter).GetComponent<Animator>().SetTrigger("RemoveDice");	
			}
			rouletteCounter--;
		}
	}
	
	public bool HasRoulette() 
	{
		if (rouletteCounter > 0) 
		{
			return true;	
		}
		
		return false;
	}
	
	/// <summary>
	/// Does nothing while a roulette is still running. Otherwise it clears the drops, spends one
	/// die, freezes time and turns off pause and touch input. HighlightedDestroyed turns them back
	/// on.
	/// </summary>
	public void PlayRoulette() 
	{
		if (rouletteEnded) 
		{
			GameObject.FindGameObjectWithTag("GamePlayScripts").GetComponent<DropManager>().ClearDrops();
			
			rouletteEnded = false;
			RemoveRoulette();
			
			Time.timeScale = 0;
			pauseScreen.GetComponent<PauseScreenScript>().SetPauseButton(false);
			pauseScreen.GetComponent<PauseScreenScript>().SetTouchEnabled(false);
			GameObject.FindGameObjectWithTag("Roulette").GetComponent<Animator>().SetTrigger("StartRoulette");
			GameObject.FindGameObjectWithTag("WaterManager").GetComponent<WaterManager>().StartRoulette();
			RouletteArrows.SetActive(true);

			// Lets Update end the spin on the next touch that begins.
			roulettePlaying = true;
		}
	}
	
	public void StopRoulette() 
	{
		roulettePlaying = false;
		GameObject.FindGameObjectWithTag("Roulette").GetComponent<Animator>().SetTrigger("EndRoulette");
		GameObject.FindGameObjectWithTag("WaterManager").GetComponent<WaterManager>().StopRoulette();
	}

	public void SetArrowPosition(float height) 
	{
		RouletteArrows.GetComponent<RectTransform>().position = new Vector3(0, height, 0);
	}
	
	/// <summary>
	/// Ends the roulette: hides the arrows, restores normal time, re-enables pause and touch, and
	/// marks the roulette as ended so another can start.
	/// </summary>
	public void HighlightedDestroyed() 
	{
		GameObject.FindGameObjectWithTag("WaterManager").GetComponent<Water>().NotGameOver();
		RouletteArrows.SetActive(false);
		rouletteEnded = true;
		Time.timeScale = 1;
		pauseScreen.GetComponent<PauseScreenScript>().SetPauseButton(true);
		pauseScreen.GetComponent<PauseScreenScript>().SetTouchEnabled(true);
		RoulleteSplash.Play();
	}
	
	/// <summary>
	/// The score is base × multiplier² and is capped past 7. With a base of 100, a multiplier of 4
	/// scores 1600, and 9 scores 100 × 9 × 7 = 6300, which then plays as multiplier 7.
	/// </summary>
	public void PlayMultiplierAnimation(int multiplier, Vector3 position, string color) 
	{
		int floaterScore;
		if (multiplier < 2) 
		{
			floaterScore = scoreForSwipe;
			GetScoreForWave(floaterScore, position);
			canManager.CheckPokerCans(1, color);
			Swipes[0].Play();
		}
		else 
		{	
			if (multiplier > 7) 
			{
				floaterScore = (scoreForSwipe * multiplier * 7);
				// Clamping keeps the Swipes index and the badge animation at most 7, so Swipes
				// needs seven entries.
				multiplier = 7;
			} 
			else 
			{
				if (multiplier == 3) 
				{
					canManager.CheckRainbowRollCan(color);	
				}
				if (multiplier == 5) 
				{
					canManager.CheckHighFiveCan();	
				}
				
				floaterScore = (scoreForSwipe * multiplier * multiplier);
			}
			
			Swipes[multiplier - 1].Play();
			
			if (multiplier >= 3) 
			{
				canManager.GetComboKid();
			}
			
			if (multiplier >= 7) 
			{
				canManager.CheckJackpotCan(color);	
			}
			
			canManager.CheckPokerCans(multiplier, color);
			GetScoreForWave(floaterScore, position);
			// Play slows while the badge animation runs, until MultiplierAnimationFinish puts the
			// speed back.
			Time.timeScale = 0.7f;
			GameObject.FindGameObjectWithTag("MultiplierBadges").GetComponent<BadgeScript>().StartMultiplierAnimation(multiplier);
		}
	}
	
	private void GetScoreForWave(int floaterScore, Vector3 floaterPosition) {
		SetScore(floaterScore);
		GameObject newFloater = Instantiate(floater, floaterPosition, Quaternion.Euler (Vector3.zero));
		newFloater.GetComponent<FloaterScript>().SetFloaterScore(floaterScore);
	}
	
	public void MultiplierAnimationFinish() 
	{
		// If the player paused in the meantime, the speed is left alone so the game stays paused.
		if (!pauseScreen.activeSelf)
		{
			Time.timeScale = 1;
		}
	}
	
	public int GetScore() 
	{
		return score;
	}
	
	/// <summary>
	/// Marks the game over, which also stops focus loss from opening the pause screen. It then
	/// saves a new best score, sends the analytics milestones and posts the score to the
	/// leaderboard.
	/// </summary>
	public void PostHighScore() 
	{
		gameOver = true;
		
		if (score == 9999) 
		{
			canManager.GetSharpShooter();	
		}
		
		if (highScore < score) {
			ExtendedPlayerPrefs.SetInt("HighScore", score);
			ExtendedPlayerPrefs.Flush();
		}
		
		//trigger local analytics event
		GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().PostHighScoreEvent(score);
		
		//trigger local analytics event for games played
		GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().PostGameCounterEvents();
		
		Singleton<GameServices>.Instance.PostScore(score, AndroidLeaderboards.Main, null);
	}
	
	private void NewHighScore() 
	{
		GetComponent<Animator>().SetTrigger("NewRecord");
	}
	
	public void SetNewRecord() 
	{
		newRecord = true;
		GameObject[] labels = GameObject.FindGameObjectsWithTag("GPScoreLabel");

		foreach (GameObject label in labels) {
			label.GetComponent<Text>().text = "New Record";
		}
	}
	
	/// <summary>
	/// Ends the "New Record" display and puts the current score back on every label.
	/// </summary>
	public void SetScoreAfterNewRecord() 
	{
		newRecord = false;
		GameObject[] labels = GameObject.FindGameObjectsWithTag("GPScoreLabel");
		
		foreach (GameObject label in labels) {
			label.GetComponent<Text>().text = score.ToString();
		}
	}

	/// <summary>
	/// Applies points × multiplier to both the score and the dice progress. For example, with a
	/// threshold of 700 for the first die, progress of 650 plus 100 reaches 750. That earns a die
	/// and leaves 50, shown as 50 / otherRouletteScore of the bar.
	/// </summary>
	public void SetScore(int points, int multiplier = 1) 
	{ 
		score += (points * multiplier);
		rouletteScoreCounter += points * multiplier;
		canManager.CheckHighScoreCan(score);
		
		if (highScore < score && !highScoreReached) 
		{
			highScoreReached = true;
			NewHighScore();
		}
			
		GameObject[] labels = GameObject.FindGameObjectsWithTag("GPScoreLabel");

		foreach (GameObject label in labels) {
			// While "New Record" is showing, the labels are not overwritten; the score still adds
			// up underneath.
			if (!newRecord) {
				label.GetComponent<Text>().text = score.ToString ();
			}
		}
		GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().gameScore = score;
		
		if (!gotFirstRoulette) 
		{
			if (rouletteScoreCounter >= firstRouletteScore) 
			{
				gotFirstRoulette = true;
				AddRoulette();
				rouletteScoreCounter -= firstRouletteScore;
				float percent = ((float)rouletteScoreCounter / otherRouletteScore);
				rouletteBar.transform.localScale = new Vector3(percent, 1, 1);
			} 
			else 
			{
				float percent = ((float)rouletteScoreCounter / firstRouletteScore);
				rouletteBar.transform.localScale = new Vector3(percent, 1, 1);
			}
		} 
		else 
		{
			// At most one die is earned per call; any extra progress stays in the counter for
			// later calls.
			if (rouletteScoreCounter >= otherRouletteScore) 
			{
				AddRoulette();	
				rouletteScoreCounter -= otherRouletteScore;
			}
				
			float percent = ((float)rouletteScoreCounter / otherRouletteScore);
			rouletteBar.transform.localScale = new Vector3(percent, 1, 1);
		}
			
		// The bar is hidden while three dice are held, because no more can be earned.
		if (rouletteCounter < 3) {
			rouletteBar.GetComponent<Image>().enabled = true;
		} else {
			rouletteBar.GetComponent<Image>().enabled = false;
		}
	}
	
	void Update() {
		// Escape presses the resume button when paused and the pause button otherwise; it is
		// ignored during the tutorial.
		if (Input.GetKeyDown(KeyCode.Escape) && !tutorialMode) {
			if (pauseScreen.activeSelf) {
				GameObject.FindGameObjectWithTag("ResumeFromPauseButton").GetComponent<Button>().onClick.Invoke();
			}
			else {
				pauseButton.GetComponent<Button>().onClick.Invoke();	
			}
		}
		
		// Each click moves one tutorial step forward. The last step resets the labels to "0" and
		// restores normal time.
		if (tutorialMode && Input.GetMouseButtonDown(0)) {
			if (Tut1.activeSelf) {
				Tut1.SetActive(false);
				Tut2.SetActive(true);
			}
			else if (Tut2.activeSelf) {
				Tut2.SetActive(false);
				Tut3.SetActive(true);
			}
			else if(Tut3.activeSelf) {
				pauseButton.SetActive(true);
				
				GameObject[] labels = GameObject.FindGameObjectsWithTag("GPScoreLabel");
		
				foreach (GameObject label in labels) {
					label.GetComponent<Text>().text = "0";
				}
				
				Tut3.SetActive(false);
				Time.timeScale = 1f;
				tutorialMode = false;
			}
		}
		
		if (roulettePlaying) {
			foreach (Touch touch in Input.touches) {
				
				// Any touch that begins stops the spin. roulettePlaying is checked again so that
				// only the first such touch calls StopRoulette.
				if (touch.phase == TouchPhase.Began && roulettePlaying) {
					StopRoulette();
				}
			}
		}
	}
}
