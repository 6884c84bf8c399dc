/*
 * Sets up the gameplay tuning values when the object wakes and reports score and games-played
 * milestones as app events. Awake builds gameParams from the table that
 * GateReleaseManager.GetGameParameters returns. Any key missing from that table keeps its built-in
 * default, and a null table or a thrown exception falls back to all defaults. GamePlayScript reads
 * gameParams in its own Awake and writes gameScore as points come in. At game over it calls the
 * two Post methods, which keep their progress in ExtendedPlayerPrefs. Losing app focus may
 * schedule a local "lives are full" notification.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QUADETRA.Lives;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAUtils;
using QUADETRA.QUADETRALogger;
using QUADETRA.QUADETRAYosh;
using QUADETRA.QUADETRAExtendedPlayerPrefs;

 public class GamePlayData: MonoBehaviour {
	/// <summary>
	/// Read directly by GamePlayScript.Start to show the gate, level and combo debug labels.
	/// </summary>
	public bool testMode = false;
	
	private LivesManager livesManager;

	/// <summary>
	/// The same nine defaults are written out in both UpdateGameParams and ResetParams, so a
	/// changed default has to be changed in both places.
	/// </summary>
	public struct InGameParametes{
		public int scoreForWave, scoreForDrop, dropFallSpeed, dropBufferPercent, dropBufferBlockTimer, waterHeight, numOfDropsForStreak, scoreForFirstRoulette, scoreForOtherRoulette;

		public InGameParametes(int scoreForWave, int scoreForDrop, int dropFallSpeed, int dropBufferPercent, int dropBufferBlockTimer, int waterHeight, int numOfDropsForStreak, int scoreForFirstRoulette, int scoreForOtherRoulette) {
			this.scoreForWave = scoreForWave;
			this.scoreForDrop = scoreForDrop;
			this.dropFallSpeed = dropFallSpeed;
			this.dropBufferPercent = dropBufferPercent;
			this.dropBufferBlockTimer = dropBufferBlockTimer;
			this.waterHeight = waterHeight;
			this.numOfDropsForStreak = numOfDropsForStreak;
			this.scoreForFirstRoulette = scoreForFirstRoulette;
			this.scoreForOtherRoulette = scoreForOtherRoulette;
		}
	}
	
	//Main parameterProperty
	public InGameParametes gameParams {get;set;}
	public int gameScore { get; set; }

	public bool playAllCombos { get; set; }
	public int comboToRepeat { get; set; }

	void Awake() {
		// The lives manager is taken before the parameters load, because UpdateLivesNotification
		// depends on it later.
		livesManager = LivesFactory.Get(LivesIdentifiers.Main);

		UpdateGameParams();
	}

	/// <summary>
	/// The parameters are rebuilt in full on every call; no earlier gameParams value is merged in.
	/// </summary>
	private void UpdateGameParams() {
		try {
			// GetGameParameters returns null when the table is empty or when any row has a missing
			// name or a value that does not parse as an int, so a single bad row throws away the
			// whole table.
			Dictionary<string, int> storedParams = GateReleaseManager.GetInstance ().GetGameParameters ();
			if (storedParams != null) {
					// Default Values
					int scoreForWave = 100;
					int scoreForDrop = 3;
					int dropFallSpeed = 300;
					int dropBufferPercent = 10;
					int dropBufferBlockTimer = 2;
					int waterHeight = 274;
					int numberOfDropsForStreak = 3;
					int scoreForFirstRoulette = 700;
					int scoreForOtherRoulette = 7000;
				
					// A key missing from the table keeps its default above.
					scoreForDrop = storedParams.GetValueOrDefault (GateReleaseManager.GP_SCORE_FOR_DROP, scoreForDrop);
					scoreForWave = storedParams.GetValueOrDefault (GateReleaseManager.GP_SCORE_FOR_WAVE, scoreForWave);
					dropFallSpeed = storedParams.GetValueOrDefault (GateReleaseManager.GP_DROP_FALL_SPEED, dropFallSpeed);
					dropBufferPercent = storedParams.GetValueOrDefault (GateReleaseManager.GP_DROP_BUFFER_PERCENT, dropBufferPercent);
					dropBufferBlockTimer = storedParams.GetValueOrDefault (GateReleaseManager.GP_DROP_BUFFER_BLOCK_TIMER, dropBufferBlockTimer);
					waterHeight = storedParams.GetValueOrDefault (GateReleaseManager.GP_WATER_HEIGHT, waterHeight);
					numberOfDropsForStreak = storedParams.GetValueOrDefault (GateReleaseManager.GP_NUMBER_OF_DROPS_FOR_STREAK, numberOfDropsForStreak);
					scoreForFirstRoulette = storedParams.GetValueOrDefault (GateReleaseManager.GP_SCORE_FOR_FIRST_ROULETTE, scoreForFirstRoulette);
					scoreForOtherRoulette = storedParams.GetValueOrDefault (GateReleaseManager.GP_SCORE_FOR_OTHER_ROULETTE, scoreForOtherRoulette);

					this.gameParams = new InGameParametes (scoreForWave, scoreForDrop, 
						dropFallSpeed, dropBufferPercent, dropBufferBlockTimer, waterHeight, 
						numberOfDropsForStreak, scoreForFirstRoulette, scoreForOtherRoulette);
			} else {
				ResetParams("All");
			}
		} catch {
			// Any exception from the database layer ends up here, so gameParams is always assigned
			// once Awake has run.
			ResetParams("All");	
		}
	}
	
	/// <summary>
	/// Logs the message as an error, then writes every default into gameParams.
	/// </summary>
	private void ResetParams(string message) {
		Debug.LogError("Error retrieving game parameter: " + message);

		// Default Values
		int scoreForWave = 100;
		int scoreForDrop = 3;
		int dropFallSpeed = 300;
		int dropBufferPercent = 10;
		int dropBufferBlockTimer = 2;
		int waterHeight = 274;
		int numberOfDropsForStreak = 3;
		int scoreForFirstRoulette = 700;
		int scoreForOtherRoulette = 7000;
		
		gameParams = new InGameParametes (scoreForWave, scoreForDrop, 
			dropFallSpeed, dropBufferPercent, dropBufferBlockTimer, waterHeight, 
			numberOfDropsForStreak, scoreForFirstRoulette, scoreForOtherRoulette);
	}


	/// <summary>
	/// Resets the per-game score and combo-replay state each time this object starts.
	/// </summary>
	void Start() {
		gameScore = 0;
		playAllCombos = false;
		comboToRepeat = 0;
	}


	public bool IsTestMode() {
		return testMode;
	}
	
	/// <summary>
	/// Sends one event for each milestone between the stored value and the new score. For example,
	/// a stored 40 and a score of 130 send the 50, 75, 100 and 125 events.
	/// </summary>
	public void PostHighScoreEvent(int score) {
		//post highscore related events
		int lastHighScoreFacebook = ExtendedPlayerPrefs.GetInt("LastFacebookHighScore", 0);
		
		// The stored value changes only inside this branch, so it never goes down. Each milestone
		// therefore fires at most once per saved profile.
		if (score > lastHighScoreFacebook) {
			//highscore 20 -use this as the segment to prove clicks
			if (lastHighScoreFacebook < 20 && score >= 20) {
				FacebookManager.LogAppEvent("High Score 20");
			}
			
			if (lastHighScoreFacebook < 50 && score >= 50) {
				FacebookManager.LogAppEvent("High Score 50");
			}
			
			if (lastHighScoreFacebook < 75 && score >= 75) {
				FacebookManager.LogAppEvent("High Score 75");
			}
			
			if (lastHighScoreFacebook < 100 && score >= 100) {
				FacebookManager.LogAppEvent("High Score 100");
			}
			
			if (lastHighScoreFacebook < 125 && score >= 125) {
				FacebookManager.LogAppEvent("High Score 125");
			}
			
			if (lastHighScoreFacebook < 150 && score >= 150) {
				FacebookManager.LogAppEvent("High Score 150");
			}
			if (lastHighScoreFacebook < 200 && score >= 200) {
				FacebookManager.LogAppEvent("High Score 200");
			}
			
			if (lastHighScoreFacebook < 250 && score >= 250) {
				FacebookManager.LogAppEvent("High Score 250");
			}
			
			if (lastHighScoreFacebook < 300 && score >= 300) {
				FacebookManager.LogAppEvent("High Score 300");
			}
			
			if (lastHighScoreFacebook < 400 && score >= 400) {
				FacebookManager.LogAppEvent("High Score 400");
			}
			
			if (lastHighScoreFacebook < 600 && score >= 600) {
				FacebookManager.LogAppEvent("High Score 600");
			}
			
			if (lastHighScoreFacebook < 800 && score >= 800) {
				FacebookManager.LogAppEvent("High Score 800");
			}
			
			if (lastHighScoreFacebook < 1000 && score >= 1000) {
				FacebookManager.LogAppEvent("High Score 1000");
			}
			
			// Flushed right away so the milestone state survives if the app is closed.
			ExtendedPlayerPrefs.SetInt("LastFacebookHighScore", score);
			ExtendedPlayerPrefs.Flush();
		}
	}
	
	/// <summary>
	/// Counts every finished game, whether or not it set a record.
	/// </summary>
	public void PostGameCounterEvents() {
		//post games played events
		int numberOfGamesPlayed = ExtendedPlayerPrefs.GetInt("FacebookGameCounter", 0);
		
		numberOfGamesPlayed++;
		
		// An exact match against the milestone counts means each count is logged only once, on the
		// game that reaches it.
		if (numberOfGamesPlayed == 5 || numberOfGamesPlayed == 10 || numberOfGamesPlayed == 15 || numberOfGamesPlayed == 20 || numberOfGamesPlayed == 50 || numberOfGamesPlayed == 75 ||
			numberOfGamesPlayed == 100 || numberOfGamesPlayed == 150 || numberOfGamesPlayed == 200 || numberOfGamesPlayed == 250 ||numberOfGamesPlayed == 300 ||
			numberOfGamesPlayed == 400 || numberOfGamesPlayed == 500 || numberOfGamesPlayed == 1000) {
			FacebookManager.LogAppEvent("Games Played " + numberOfGamesPlayed.ToString());	
		}
		
		ExtendedPlayerPrefs.SetInt("FacebookGameCounter", numberOfGamesPlayed);
		ExtendedPlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Schedules the notification only when lives are limited and refilling takes longer than 180
	/// seconds; the delay is the full refill time.
	/// </summary>
	void UpdateLivesNotification() {
		bool unlimitedLives = ExtendedPlayerPrefs.GetBool("UnlimitedLives", false);
		float secondsTillNotification = 180;
		
		if(!unlimitedLives && livesManager.GetTimeToFullLivesInSeconds() > secondsTillNotification)
			LocalNotificationManager.ScheduleNotification("Lives are full", "You now have full lives! Tap here to continue playing", livesManager.GetTimeToFullLivesInSeconds());
	}
	
#region LivesNotification
    /// <summary>
    /// Runs only when focus is lost, so the notification is scheduled as the player leaves the app.
    /// </summary>
    void OnApplicationFocus(bool focus) {
		if(!focus)
			UpdateLivesNotification();
	}
#endregion
}
