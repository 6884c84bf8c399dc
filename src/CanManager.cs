/*
 * Records achievement-style cans and their counters in the userData dictionary, which Awake loads
 * from PlayerPrefs. Gameplay code calls the public Check and Get methods, which update counters
 * and pass a key to CheckCan. On the first award of a key, CheckCan sets that key and its "new"
 * flag to 1. ReceiveCan then checks the all-cans award, saves to PlayerPrefs and animates the
 * NewCanCanvas counter. Per-game progress sits only in rainbowArray, pokerArray and
 * highFiveCounter, which GameStartReset clears, while userData counters carry over between games.
 * UI code reads flags with IsCanAvailable, IsCanNew and AreNewCansAvailable and clears them with
 * StopCanShake and ResetNewCanAvailable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using QUADETRA.QUADETRAExtendedPlayerPrefs;

public class CanManager : MonoBehaviour {

	public const string FLY_HIGH_10K = "flyHighTen";
	public const string FLY_HIGH_20K = "flyHighTwenty";
	public const string FLY_HIGH_30K = "flyHighThirty";
	public const string C_BOMB = "cBomb";
	public const string RED_DRAGON = "redDragon";
	public const string LUCKY_JUICE = "luckyJuice";
	public const string ICE_MAN = "iceMan";
	public const string ICE_AGE = "iceAge";
	public const string BE_PROUD = "beProud";
	public const string RAIN_MAN = "rainMan";
	public const string ALWAYS_BET_ON_RED = "alwaysBetOnRed";
	public const string KING_OF_POP = "kingOfPop";
	public const string HIGH_ROLLER = "highRoller";
	public const string BON_VOYAGE = "bonVoyage";
	public const string SHARPSHOOTER = "sharpShooter";
	public const string BUBBLE_Z = "bubbleZ";
	public const string EXTRA_DRY = "extraDry";
	public const string JACKPOT = "jackpot";
	public const string RAINBOW_ROLL = "rainbowRoll";
	public const string SEVEN_APP = "sevenApp";
	public const string LINE_EM_STRAIGHT = "lineEmStraight";
	public const string ROYAL_FLUSH = "royalFlush";
	public const string DIE_HARD = "dieHard";
	public const string HIGH_FIVE = "highFive";
	public const string COMBO_KID = "comboKid";
	public const string ORANGE_COUNTER = "orangeCounter";
	public const string RED_COUNTER = "redCounter";
	public const string GREEN_COUNTER = "greenCounter";
	public const string ICE_COUNTER = "iceCounter";
	/// <summary>
	/// Holds the count of consecutive reds for CheckBetOnRed. It is listed in keyArray, so the
	/// streak is saved and carries over between sessions.
	/// </summary>
	private const string BET_ON_RED_COUNTER = "betOnRedCounter";
	public const string NEW_CAN_AVAILABLE = "newCanAvailable";
	
	/// <summary>
	/// Holds one 0/1 flag per colour for CheckJackpotCan. These flags are saved like the cans, so
	/// the seven colours can be collected over many games.
	/// </summary>
	private const string JACKPOT_ORANGE = "jackpotOrange";
	private const string JACKPOT_RED = "jackpotRed";
	private const string JACKPOT_GREEN = "jackpotGreen";
	private const string JACKPOT_YELLOW = "jackpotYellow";
	private const string JACKPOT_BLUE = "jackpotBlue";
	private const string JACKPOT_PURPLE = "jackpotPurple";
	private const string JACKPOT_WHITE = "jackpotWhite";
	public const string JACKPOT_SUM = "jackpotSum";

	public const string COLOR_ORANGE = "orange";
	public const string COLOR_RED = "red";
	public const string COLOR_GREEN = "green";
	public const string COLOR_YELLOW = "yellow";
	public const string COLOR_BLUE = "blue";
	public const string COLOR_PURPLE = "purple";
	public const string COLOR_WHITE = "white";

	/// <summary>
	/// Per-game flags, one slot per colour in the order orange, blue, yellow, purple, white, green,
	/// red, set by CheckRainbowRollCan.
	/// </summary>
	private int[] rainbowArray = new int[7];
	/// <summary>
	/// Per-game colour for each multiplier slot 1 to 7 used by CheckPokerCans; "none" marks a slot
	/// not yet filled.
	/// </summary>
	private string[] pokerArray = new string[]{"none", "none",
												"none", "none", 
												"none", "none",
												"none"};
	/// <summary>
	/// Per-game call count for CheckHighFiveCan; it is never written to PlayerPrefs.
	/// </summary>
	private int highFiveCounter;

	/// <summary>
	/// Holds every saved value. Indexer reads in the Check methods throw KeyNotFoundException for
	/// any key that InitCanParams did not load.
	/// </summary>
	private Dictionary<string, int> userData;

	// Defines keys in player prefers
	private string[] keyArray = new string[]{FLY_HIGH_10K, FLY_HIGH_20K, 
											FLY_HIGH_30K, C_BOMB, 
											RED_DRAGON, LUCKY_JUICE,
											ICE_MAN, ICE_AGE,
											BE_PROUD, RAIN_MAN,
											ALWAYS_BET_ON_RED, KING_OF_POP,
											HIGH_ROLLER, BON_VOYAGE,
											SHARPSHOOTER, BUBBLE_Z,
											EXTRA_DRY, JACKPOT,
											RAINBOW_ROLL, SEVEN_APP,
											LINE_EM_STRAIGHT, ROYAL_FLUSH,
											DIE_HARD, HIGH_FIVE,
											COMBO_KID, RED_COUNTER,
											ORANGE_COUNTER, GREEN_COUNTER,
											ICE_COUNTER, BET_ON_RED_COUNTER,
											NEW_CAN_AVAILABLE,
											JACKPOT_ORANGE,
											JACKPOT_RED,
											JACKPOT_GREEN,
											JACKPOT_YELLOW,
											JACKPOT_BLUE,
											JACKPOT_PURPLE,
											JACKPOT_WHITE,
											JACKPOT_SUM};

	/// <summary>
	/// Lists the cans that carry a key + "new" flag, used both to load those flags and to scan for
	/// unseen cans in AreNewCansAvailable.
	/// </summary>
	private string[] newCanKeyArray = new string[]{FLY_HIGH_10K,
												FLY_HIGH_20K, FLY_HIGH_30K,
												C_BOMB, RED_DRAGON,
												LUCKY_JUICE, ICE_MAN,
												ICE_AGE, BE_PROUD,
												RAIN_MAN, ALWAYS_BET_ON_RED,
												KING_OF_POP, HIGH_ROLLER,
												BON_VOYAGE, SHARPSHOOTER,
												BUBBLE_Z, EXTRA_DRY,
												JACKPOT, RAINBOW_ROLL, 
												SEVEN_APP, LINE_EM_STRAIGHT,
												ROYAL_FLUSH, DIE_HARD,
												HIGH_FIVE, COMBO_KID};

	/// <summary>
	/// userData is built and filled here, before any Start runs, so the Check methods find every
	/// key already present.
	/// </summary>
	void Awake()
	{
		userData = new Dictionary<string, int>();

		InitCanParams();
	}

	void Start ()
	{
		// The high score is read through ExtendedPlayerPrefs, not the PlayerPrefs store used for
		// the cans.
		CheckHighScoreCan(ExtendedPlayerPrefs.GetInt("HighScore", 0));
	}

	/// <summary>
	/// Only the highest tier reached is checked on each call. A score of 120000 checks the 30K can
	/// and leaves the 10K and 20K cans untouched, while 60000 checks only the 20K can.
	/// </summary>
	public void CheckHighScoreCan(int score)
	{
		if(score >= 100000)
		{
			CheckCan(FLY_HIGH_30K);
		}
		else if(score >= 50000)
		{
			CheckCan(FLY_HIGH_20K);
		}
		else if(score >= 10000)
		{
			CheckCan(FLY_HIGH_10K);
		}
	}

	// Method for getting value for key from internal storage.
	public int GetValueForKey(string key)
	{
		// Returns 0 both for keys that are absent and for keys stored as 0.
		int data = 0;
		if(userData.TryGetValue(key, out data))
		{
			return data;
		}
		return 0;
	}

	public void CheckIceBlockCan(string color)
	{
		// Every call raises the total, but colours other than orange, red and green raise only the
		// total.
		userData[ICE_COUNTER]++;
		if(color.Equals(COLOR_ORANGE))
		{
			userData[ORANGE_COUNTER]++;
		}
		else if(color.Equals(COLOR_RED))
		{
			userData[RED_COUNTER]++;
		}
		else if(color.Equals(COLOR_GREEN))
		{
			userData[GREEN_COUNTER]++;
		}

		// Both ice thresholds are tested on every call. CheckCan ignores cans already owned, so
		// repeated calls past 1000 change nothing more.
		if(userData[ICE_COUNTER] >= 15000)
		{
			CheckCan(ICE_AGE);
		}

		if(userData[ICE_COUNTER] >= 1000)
		{
			CheckCan(ICE_MAN);
		}
		
		if(userData[ORANGE_COUNTER] >= 1000)
		{
			CheckCan(C_BOMB);
		}
		
		if(userData[RED_COUNTER] >= 1000)
		{
			CheckCan(RED_DRAGON);
		}
		
		if(userData[GREEN_COUNTER] >= 1000)
		{
			CheckCan(LUCKY_JUICE);
		}
	}

	public void GetBeProudCan()
	{
		CheckCan(BE_PROUD);
	}

	public void GetRainManCan()
	{
		CheckCan(RAIN_MAN);
	}

	public void CheckBetOnRed(bool red)
	{
		if(red)
		{
			userData[BET_ON_RED_COUNTER]++;
		}
		else
		{
			// A non-red result breaks the streak, so three reds in a row are needed. For example,
			// red, red, blue, red leaves the counter at 1.
			userData[BET_ON_RED_COUNTER] = 0;
		}

		if(userData[BET_ON_RED_COUNTER] >= 3)
		{
			CheckCan(ALWAYS_BET_ON_RED);
		}
	}

	/// <summary>
	/// Awards KING_OF_POP only when each of the 24 other cans is owned; KING_OF_POP itself is left
	/// out of the test.
	/// </summary>
	void CheckKingOfPop()
	{
		if(userData[FLY_HIGH_10K] == 1
		   && userData[FLY_HIGH_20K] == 1
		   && userData[FLY_HIGH_30K] == 1
		   && userData[C_BOMB] == 1
		   && userData[RED_DRAGON] == 1
		   && userData[LUCKY_JUICE] == 1
		   && userData[ICE_MAN] == 1
		   && userData[ICE_AGE] == 1
		   && userData[BE_PROUD] == 1
		   && userData[RAIN_MAN] == 1
		   && userData[ALWAYS_BET_ON_RED] == 1
		   && userData[HIGH_ROLLER] == 1
		   && userData[BON_VOYAGE] == 1
		   && userData[SHARPSHOOTER] == 1
		   && userData[BUBBLE_Z] == 1
		   && userData[EXTRA_DRY] == 1
		   && userData[JACKPOT] == 1
		   && userData[RAINBOW_ROLL] == 1
		   && userData[SEVEN_APP] == 1
		   && userData[LINE_EM_STRAIGHT] == 1
		   && userData[ROYAL_FLUSH] == 1
		   && userData[DIE_HARD] == 1
		   && userData[HIGH_FIVE] == 1
		   && userData[COMBO_KID] == 1)
		{
			// Awarding here re-enters this method through ReceiveCan. The second pass finds
			// KING_OF_POP already set to 1 and stops.
			CheckCan(KING_OF_POP);
		}
	}

	public void GetHighRoller()
	{
		CheckCan(HIGH_ROLLER);
	}

	public void GetBonVoyage()
	{
		CheckCan(BON_VOYAGE);
	}

	public void GetSharpShooter()
	{
		CheckCan(SHARPSHOOTER);
	}

	public void GetBubbleZ()
	{
		CheckCan(BUBBLE_Z);
	}

	public void GetDieHard()
	{
		CheckCan(DIE_HARD);
	}

	public void StartExtraDry()
	{
		// Awards the can after 180 seconds unless CancelExtraDry runs first.
		Invoke("GetExtraDry", 180);
	}

	public void CancelExtraDry()
	{
		// CancelInvoke by name drops every pending GetExtraDry call.
		if(IsInvoking("GetExtraDry"))
		{
			CancelInvoke("GetExtraDry");
		}
	}

	void GetExtraDry()
	{
		CheckCan(EXTRA_DRY);
	}

	public void CheckJackpotCan(string color)
	{
		// Each colour raises JACKPOT_SUM only on its first hit, so repeats of one colour never
		// count twice.
		if(color.Equals(COLOR_ORANGE))
		{
			if(userData[JACKPOT_ORANGE] == 0)
			{
				userData[JACKPOT_ORANGE] = 1;
				userData[JACKPOT_SUM]++;
			}
		}
		else if(color.Equals(COLOR_BLUE))
		{
			if(userData[JACKPOT_BLUE] == 0)
			{
				userData[JACKPOT_BLUE] = 1;
				userData[JACKPOT_SUM]++;
			}
		}
		else if(color.Equals(COLOR_YELLOW))
		{
			if(userData[JACKPOT_YELLOW] == 0)
			{
				userData[JACKPOT_YELLOW] = 1;
				userData[JACKPOT_SUM]++;
			}
		}
		else if(color.Equals(COLOR_PURPLE))
		{
			if(userData[JACKPOT_PURPLE] == 0)
			{
				userData[JACKPOT_PURPLE] = 1;
				userData[JACKPOT_SUM]++;
			}
		}
		else if(color.Equals(COLOR_WHITE))
		{
			if(userData[JACKPOT_WHITE] == 0)
			{
				userData[JACKPOT_WHITE] = 1;
				userData[JACKPOT_SUM]++;
			}
		}
		else if(color.Equals(COLOR_GREEN))
		{
			if(userData[JACKPOT_GREEN] == 0)
			{
				userData[JACKPOT_GREEN] = 1;
				userData[JACKPOT_SUM]++;
			}
		}
		else if(color.Equals(COLOR_RED))
		{
			if(userData[JACKPOT_RED] == 0)
			{
				userData[JACKPOT_RED] = 1;
				userData[JACKPOT_SUM]++;
			}
		}
		
		// Any call checks this can, even one with an unrecognised colour.
		CheckCan(SEVEN_APP);
		
		// The sum reaches 7 once seven distinct colours have been hit, across any number of games.
		if(userData[JACKPOT_SUM] >= 7)
		{
			CheckCan(JACKPOT);
		}
	}

	public void CheckHighFiveCan()
	{
		// Five calls within one game award the can; GameStartReset sets the count back to 0.
		highFiveCounter++;
		if(highFiveCounter >= 5)
		{
			CheckCan(HIGH_FIVE);
		}
	}

	public void GetComboKid()
	{
		CheckCan(COMBO_KID);
	}

	/// <summary>
	/// Clears only per-game progress; saved counters such as ICE_COUNTER and JACKPOT_SUM are kept.
	/// </summary>
	public void GameStartReset()
	{
		rainbowArray = new int[7];
		pokerArray = new string[]{"none", "none",
			"none", "none", 
			"none", "none",
			"none"};
		highFiveCounter = 0;
	}

	public void CheckRainbowRollCan(string color)
	{
		if(color.Equals(COLOR_ORANGE))
		{
			rainbowArray[0] = 1;
		}
		else if(color.Equals(COLOR_BLUE))
		{
			rainbowArray[1] = 1;
		}
		else if(color.Equals(COLOR_YELLOW))
		{
			rainbowArray[2] = 1;
		}
		else if(color.Equals(COLOR_PURPLE))
		{
			rainbowArray[3] = 1;
		}
		else if(color.Equals(COLOR_WHITE))
		{
			rainbowArray[4] = 1;
		}
		else if(color.Equals(COLOR_GREEN))
		{
			rainbowArray[5] = 1;
		}
		else if(color.Equals(COLOR_RED))
		{
			rainbowArray[6] = 1;
		}

		// The sum reaches 7 only when every colour slot has been set during this game.
		int sum = 0;
		for(int i = 0; i < rainbowArray.Length; i++)
		{
			sum += rainbowArray[i];
		}

		if(sum >= 7)
		{
			CheckCan(RAINBOW_ROLL);
		}
	}

	public void CheckPokerCans(int multiplier, string color)
	{
		// multiplier is 1-based, so values 1 to 7 map to slots 0 to 6; any other value throws
		// IndexOutOfRangeException.
		pokerArray[multiplier - 1] = color;

		bool lineEmStraight = true;
		bool royalFlush = true;
		// The straight needs no slot still at "none", and the flush needs every slot to hold the
		// colour just recorded. Seven red calls with multipliers 1 to 7 satisfy both, while one
		// blue slot among them leaves only the straight.
		for(int i = 0; i < pokerArray.Length; i++)
		{
			if(!pokerArray[i].Equals(color))
			{
				royalFlush = false;
			}

			if(pokerArray[i].Equals("none"))
			{
				lineEmStraight = false;
			}
		}

		if(lineEmStraight)
		{
			CheckCan(LINE_EM_STRAIGHT);
		}

		if(royalFlush)
		{
			CheckCan(ROYAL_FLUSH);
		}
	}

	//Method for checking if can is not owned than recieve the can
	private void CheckCan(string key)
	{
		// Only the first award of each key gets past this test. The key must already be in
		// userData, or this read throws.
		if(userData[key] == 0)
		{
			userData[key] = 1;
			// IsCanNew, AreNewCansAvailable and StopCanShake read and clear this "new" flag.
			userData[key + "new"] = 1;
			ReceiveCan();
		}
	}

	//Method for game start. Initializes data
	private void InitCanParams()
	{
		foreach(string key in keyArray)
		{
			// Add throws ArgumentException on a duplicate key, so every key must be unique; prefs
			// that were never set load as 0.
			userData.Add(key, PlayerPrefs.GetInt(key));
		}

		// The "new" flags are stored under the can key with "new" appended.
		foreach(string key in newCanKeyArray)
		{
			userData.Add(key + "new", PlayerPrefs.GetInt(key + "new"));
		}
	}

	/// <summary>
	/// Setting through the indexer adds the entry if it is missing, so an unknown key does not
	/// throw here.
	/// </summary>
	public void StopCanShake(string key)
	{
		userData[key + "new"] = 0;
	}

	/// <summary>
	/// Any stored value above 0 counts as owned; unknown keys return false.
	/// </summary>
	public bool IsCanAvailable(string key)
	{
		int data = 0;
		if(userData.TryGetValue(key, out data))
		{
			if(data > 0)
			{ return true;}
			else
			{ return false;}
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first can whose "new" flag is above 0.
	/// </summary>
	public bool AreNewCansAvailable()
	{
		int value = 0;
		foreach(string key in newCanKeyArray)
		{
			if(userData.TryGetValue(key + "new", out value))
			{
				if(value > 0)
				{ return true;}
			}
		}
		return false;
	}

	public bool IsCanNew(string key)
	{
		int value = 0;
		if(userData.TryGetValue(key + "new", out value))
		{
			if(value > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes every entry to PlayerPrefs but does not call PlayerPrefs.Save; the focus and quit
	/// handlers call Save after this method.
	/// </summary>
	public void SaveUserData()
	{
		foreach(KeyValuePair<string, int> kvp in userData)
		{
			PlayerPrefs.SetInt(kvp.Key, kvp.Value);
		}
	}

	/// <summary>
	/// Runs only from CheckCan, after the can flag is already set, so CheckKingOfPop sees the new
	/// can.
	/// </summary>
	void ReceiveCan()
	{
		userData[NEW_CAN_AVAILABLE] = 1;
		CheckKingOfPop();
		SaveUserData(); 
		// Needs an object tagged NewCanCanvas with a NewCanScript. FindGameObjectWithTag returns
		// null when none is found, and this line then throws.
		GameObject.FindGameObjectWithTag("NewCanCanvas").GetComponent<NewCanScript>().AddAnimationToConter();
	}

	/// <summary>
	/// Compares with 1 exactly; ReceiveCan sets it to 1 and ResetNewCanAvailable sets it to 0.
	/// </summary>
	public bool isNewCanAvailable()
	{
		if(userData[NEW_CAN_AVAILABLE] == 1)
		{
			return true;
		}
		return false;
	}

	public void ResetNewCanAvailable()
	{
		userData[NEW_CAN_AVAILABLE] = 0;
	}

	/// <summary>
	/// Losing focus saves and flushes the values, so awards are kept if the app is closed from the
	/// background.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		if(!focusStatus)
		{
			SaveUserData();
			PlayerPrefs.Save();
		}
	}

	void OnApplicationQuit()
	{
		SaveUserData();
		PlayerPrefs.Save();
	}
}
