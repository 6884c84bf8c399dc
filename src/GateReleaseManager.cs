using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;
using QUADETRA.QUADETRAYosh;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRALogger;
using QUADETRA.QUADETRAUtils;

/// <summary>
/// Lazily created singleton that caches the ReleaseManager (gates) and Combos tables in memory, and
/// tracks the current gate, combo and level for the test labels.
/// </summary>
public class GateReleaseManager {
	/**
	 * SQL RelaseManager fields key index
	 **/
	public const string GATE 			= "Gate";
	public const string DROP_MIN 		= "DropMin";
	public const string DROP_MAX 		= "DropMax";
	public const string RELEASE_MIN 	= "ReleaseMin";
	public const string RELEASE_MAX 	= "ReleaseMax";
	public const string COLORS 			= "Colors";
	public const string COMBO 			= "Combo";

	/**
	 * SQL Combo fields key index
	 **/
	public const string COMBO_ID 		= "ComboID";
	public const string COMBO_INDEX 	= "ComboIndex";
	public const string COMBO_LEVEL 	= "ComboLevel";
	public const string DROP_LOCATION 	= "DropLocation";
	public const string DROP_COLOR 		= "DropColor";
	public const string TTN 			= "TTN";

	/**
	 * SQL GameParameter keyname index
	 **/
	public const string GP_SCORE_FOR_WAVE 				= "ScoreForWave";
	public const string GP_SCORE_FOR_DROP 				= "ScoreForDrop";
	public const string GP_DROP_FALL_SPEED				= "DropFallSpeed";
	public const string GP_DROP_BUFFER_PERCENT			= "DropBufferPercent";
	public const string GP_DROP_BUFFER_BLOCK_TIMER  	= "DropBufferBlockTimer";
	public const string GP_WATER_HEIGHT  				= "WaterHeight";
	public const string GP_NUMBER_OF_DROPS_FOR_STREAK  	= "NumberOfDropsForStreak";
	public const string GP_HIDE_BANNER  				= "HideBanner";
	public const string GP_SCORE_FOR_FIRST_ROULETTE  	= "ScoreForFirstRoulette";
	public const string GP_SCORE_FOR_OTHER_ROULETTE  	= "ScoreForOtherRoulette";

	/// <summary>
	/// Gates are keyed "Gate_" plus the Gate column. Combos are keyed by ComboID, with their lines
	/// keyed by ComboIndex.
	/// </summary>
	private static GateReleaseManager instance;
	private Dictionary<string, GateContainer> gateDictionary;
	private Dictionary<string, ComboContainer> comboDictionary;
	private int gateCounter;
	//Gate to start with, either 0 (Free Drops), or 1
	private int gateToStartWith;
	private string currentCombo  = string.Empty;
	private string currentGate = string.Empty;
	private string currentLevel = string.Empty;

	private GateReleaseManager() {
		init();
	}

	public struct GateContainer {
		//DropMin : Minimum Number of Drops
		public int dropMin;
		//DropMax : Maximum Number of Drops
		public int dropMax;
		//ReleaseMin : Minimum Delay between Releases
		public float releaseMin;
		//ReleaseMax : Maximum Delay between Releases
		public float releaseMax;
		//Colors : The color pool index number to select from
		public int Colors;
		//Combo : The Combo to select from
		public int Combo;

		public GateContainer(int dmin, int dmax, float rmin, float rmax, int color, int combo) {
			this.dropMin = dmin;
			this.dropMax = dmax;
			this.releaseMin = rmin;
			this.releaseMax = rmax;
			this.Colors = color;
			this.Combo = combo;
		}
	}

	public struct ComboLineContainer {
		//DropLocation : Where to start the drop from [Zero based]
		public int dropLocation;
		//The color pool index to select from
		public int dropColor;
		//TTN : Time Till Next drop release: in case of combo run, 
		//the next drop in line should be in the far end of the screen 
		//so this is calculated from the fall speed of the drop
		public float ttn;

		public ComboLineContainer(int dloc, int dcolor, float nttn) {
			this.dropLocation = dloc;
			this.dropColor = dcolor;
			this.ttn = nttn;
		}
	}

	public struct ComboContainer {
		public Dictionary<string, ComboLineContainer> combo;
		public int level;
	}

	private static object instanceLock = new Object();

	/// <summary>
	/// Double-checked locking ensures only one instance is built, even if two threads call this at
	/// the same time.
	/// </summary>
	public static GateReleaseManager GetInstance() {
		if (instance == null) {
			lock(instanceLock) {
				if (instance == null) {
					instance = new GateReleaseManager();
				}	
			}
		}

		return instance;
	}

	/// <summary>
	/// The gate counter is advanced before the lookup, so the first call after RefreshLocalData
	/// returns the gate after gateToStartWith, and past the last gate it stays on the last. The key
	/// "Gate_" + counter must exist, or the indexer throws.
	/// </summary>
	public GateContainer GetNextGate() {
		gateCounter++;
		if (gateCounter > gateDictionary.Count) {
			gateCounter = gateDictionary.Count; 
		}
		return gateDictionary["Gate_" + gateCounter];
	}

	public int GetComboCount() {
		return comboDictionary.Count;
	}
	
	/// <summary>
	/// The level and ID are cached only on a hit. Unknown IDs return null and leave the test labels
	/// unchanged.
	/// </summary>
	public Dictionary<string, ComboLineContainer> GetComboByID(int ID) {	
		ComboContainer entry;
		
		if (comboDictionary.TryGetValue(ID.ToString(), out entry)) {
			//Cache combo level
			currentLevel = entry.level.ToString();
			currentCombo = ID.ToString();
			return entry.combo;
		} else
			return null;
	}
	
	/// <summary>
	/// Any combo whose level is at most the requested level qualifies. The cached label shows the
	/// requested level, not the chosen combo's own level.
	/// </summary>
	public Dictionary<string, ComboLineContainer> GetRandomCombo(int level) {
		List<Dictionary<string, ComboLineContainer>> possibleCombos = new List<Dictionary<string, ComboLineContainer>>();
		List<string> IDs = new List<string>();
		
		foreach (KeyValuePair<string, ComboContainer> combo in comboDictionary) {
			if (combo.Value.level <= level) {
				IDs.Add(combo.Key);
				possibleCombos.Add(combo.Value.combo);
			}
		}
		
		if (possibleCombos.Count > 0) {
			int rand = Random.Range(0, possibleCombos.Count);
			currentLevel = level.ToString();
			currentCombo = IDs[rand];
			return possibleCombos[rand];
		} else
			return null;
	}

	/// <summary>
	/// Returns null when the table is empty or any row has a missing or non-integer value, so
	/// callers fall back to defaults for everything. A duplicate Name makes Add throw, which the
	/// caller catches.
	/// </summary>
	public Dictionary<string, int> GetGameParameters() {
		Dictionary<string, int> results = new Dictionary<string, int> ();
		List<GameParameters> gameParameters = Yosh.Instance.SelectTableSync<GameParameters> ();

		if (gameParameters.Count > 0) {
			foreach (GameParameters item in gameParameters) {
				var value = item.Value;

				var keyname = item.Name;
				int parsedValue = 0;
				if (value != null && keyname != null && !keyname.Equals(string.Empty) &&
				    int.TryParse(value, out parsedValue )) {
					results.Add(keyname, parsedValue);
				} else {
					QUADETRA.QUADETRALogger.Logger.e ("Failed parsing game params: empty field.");
					return null;
				}
			}

			QUADETRA.QUADETRALogger.Logger.d("GameParameters parsing successful :)");
			return results;
		} else {
			QUADETRA.QUADETRALogger.Logger.e("GameParameters Table Does not exist.");
			return null;
		}
	}

	/// <summary>
	/// Gate 0 shows as blank in the test label.
	/// </summary>
	public string GetCurrentGate() {
		if (gateCounter == 0) {
			return string.Empty;	
		} else {
			currentGate = gateCounter.ToString();
			return currentGate;
		}
	}
	
	/// <summary>
	/// Outside combo test mode, a gate whose Combo is 0 or less reports "None".
	/// </summary>
	public string GetCurrentCombo(bool comboTest) {
		if (!comboTest && gateCounter == 0) {
			return "None";	
		}

		if (!comboTest) {
			if (gateDictionary["Gate_" + gateCounter].Combo <= 0) {
				return "None";
			}
		}

		return currentCombo;
	}
	
	/// <summary>
	/// For non-combo gates, the Colors value is shown in place of the level.
	/// </summary>
	public string GetCurrentComboLevel(bool comboTest) {
		if (!comboTest && gateCounter == 0) {
			return string.Empty;	
		}
		
		if (!comboTest) {
			if (gateDictionary["Gate_" + gateCounter].Combo <= 0) {
				return gateDictionary["Gate_" + gateCounter].Colors.ToString();
			}
		}
		
		return currentLevel;
	}

	/// <summary>
	/// The first two launches outside test mode start at gate 0, and later launches start at 1.
	/// Test mode keeps whatever gateToStartWith already holds.
	/// </summary>
	public bool RefreshLocalData(bool isTestMode) {
		//in case of test mode, disable the sequentialGates to have the releaseManager.Gate as meant in the sheet
		if (!isTestMode) {
			//Sequential Gates should be weighted to give some free kids
			//When the game is launched first, sequentialGates is 0 and the users gets 2 free gates running in sequence
			//After that it will be 1.
			int launches = ExtendedPlayerPrefs.GetInt ("numOfLaunches", 0);
			if (launches < 2) {
				launches++;
				ExtendedPlayerPrefs.SetInt ("numOfLaunches", launches);
				ExtendedPlayerPrefs.Flush();

				this.gateToStartWith = 0;
			} else {
				this.gateToStartWith = 1;
			}
		}

		this.gateCounter = this.gateToStartWith;

		// The && skips CacheCombos when the gate table fails to cache. Existing entries are not
		// cleared; rows are overwritten by key.
		return CacheReleaseManager () && CacheCombos ();
	}

	private void init() {

		gateDictionary = new Dictionary<string, GateContainer>();
		comboDictionary = new Dictionary<string, ComboContainer>();

		CacheReleaseManager();
		CacheCombos();
	}
	
	/// <summary>
	/// Blank numeric columns become 0. A non-numeric value makes Parse throw out of this method. A
	/// null Gate aborts the caching but keeps the rows already stored.
	/// </summary>
	private bool CacheReleaseManager() {
		List<ReleaseManager> gateTable = Yosh.Instance.SelectTableSync<ReleaseManager> ();
		
		foreach (var item in gateTable) {

			GateContainer gate = new GateContainer (0, 0, 0f, 0f, 0, 0);

			string gateID;
			if (item.Gate != null) {
				gateID = item.Gate;
			} else {
				QUADETRA.QUADETRALogger.Logger.e ("Unable to parse Gate.");
				return false;
			}
			
			if (item.DropMin != null && !item.DropMin.Equals(string.Empty)) {
				gate.dropMin = int.Parse (item.DropMin);
			} else {
				gate.dropMin = 0;
			}
				
			if (item.DropMax != null && !item.DropMax.Equals(string.Empty)) {
				gate.dropMax = int.Parse (item.DropMax);
			} else { 
				gate.dropMax = 0;
			}
			
			if (item.ReleaseMin != null && !item.ReleaseMin.Equals(string.Empty)) {
				gate.releaseMin = float.Parse (item.ReleaseMin);
			} else { 
				gate.releaseMin = 0.0f;
			}
			
			if (item.ReleaseMax != null && !item.ReleaseMax.Equals(string.Empty)) {
				gate.releaseMax = float.Parse (item.ReleaseMax);
			} else {
				gate.releaseMax = 0.0f;
			}
			
			if (item.Colors != null && !item.Colors.Equals(string.Empty)) {
				gate.Colors = int.Parse (item.Colors);
			} else { 
				gate.Colors = 0;
			}	
			
			if (item.Combo != null && !item.Combo.Equals(string.Empty)) {
				gate.Combo = int.Parse (item.Combo);
			} else { 
				gate.Combo = 0;
			}

			gateDictionary["Gate_" + gateID] = gate;
		}

		QUADETRA.QUADETRALogger.Logger.d("ReleaseManager parsing successful :)");

		return true;
	}

	/// <summary>
	/// Rows are grouped by ComboID. The level is read only from the first row seen for an ID. A
	/// repeated ComboIndex overwrites the earlier line.
	/// </summary>
	private bool CacheCombos() {

		List<Combos> comboTable = Yosh.Instance.SelectTableSync<Combos> ();
		
		foreach (var item in comboTable) {

			string comboId;
			if (item.ComboID != null) {
				comboId = item.ComboID;
			} else {
				QUADETRA.QUADETRALogger.Logger.e ("Unable to parse ComboID.");
				return false;
			}
			
			ComboContainer comboEntry;
			// ComboContainer is a struct, so the updated copy must be written back to the
			// dictionary at the end of each row.
			if (!comboDictionary.TryGetValue(comboId, out comboEntry)) {
				comboEntry.combo = new Dictionary<string, ComboLineContainer>();
				
				//Cache combo level
				if (item.ComboLevel != null) {
					comboEntry.level = int.Parse (item.ComboLevel);
				} else { 
					QUADETRA.QUADETRALogger.Logger.e ("Unable to parse ComboLevel.");
					return false;
				}
			}
			
			string index;
			if (item.ComboIndex != null) {
				index = item.ComboIndex;
			} else { 
				QUADETRA.QUADETRALogger.Logger.e ("Unable to parse ComboIndex.");
				return false;
			}
			
			ComboLineContainer line = new ComboLineContainer(0, 0, 0);
			
			try {
				line.dropColor = int.Parse (item.DropColor);
				line.dropLocation = int.Parse (item.DropLocation);
				line.ttn = float.Parse (item.TTN);
			} catch {
				QUADETRA.QUADETRALogger.Logger.e ("Unable to parse Combos.");
				return false;
			}
			
			comboEntry.combo[index] = line;
			comboDictionary[comboId] = comboEntry;
		}
		QUADETRA.QUADETRALogger.Logger.d("Combo parsing successful :)");
		return true;
	}
}
