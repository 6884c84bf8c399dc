/*
 * Spawns coloured drop prefabs in a self-rescheduling loop. Start lays out 13 column positions and
 * the spawn height, then DropTheDrops builds a DropData, instantiates and tints a drop unless the
 * colour is black, and invokes itself again after timeToNext. Drop data comes from
 * GateReleaseManager gates. A gate is either a random run of drops with random colour, position
 * and delay, or a combo of scripted lines repeated gateData.Combo times. Test mode replays one
 * combo by ID or cycles through all combos. Errors yield a black drop with zero delay and reset
 * the counters, so the next call fetches a new gate.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropManager : MonoBehaviour {
	
	//Skaitminiai generatoriai
	private GateReleaseManager.GateContainer gateData;
	private Dictionary<string, GateReleaseManager.ComboLineContainer> currentCombo;

	/// <summary>
	/// Position of the current drop within the gate or combo pass, 1-based after each increment.
	/// Starting at 0 with dropsForGate at 0 makes the first call fetch a gate.
	/// </summary>
	private int dropCounter = 0;
	private int dropsForGate = 0;
	/// <summary>
	/// Combo passes left in the current gate; 0 means the gate gives random drops.
	/// </summary>
	private int comboCounter = 0;

	public Color[] dropColors;
	public Color[] highlightedColors;

	public GameObject drop;

	//Ekrano matmenys
	Vector3 winSize;

	//Kritimo transformai
	private float[] dropPositions;
	private float dropSpawnY;

	//Test mode
	private bool testMode;
	private bool repeatAllCombos;
	private int comboToRepeat = 0;

	// Use this for initialization
	void Start ()
	{
		GateReleaseManager.GetInstance().RefreshLocalData(false); //Stumdyti tik testavimo rezimui

		winSize = Camera.main.ScreenToWorldPoint(new Vector3 (Screen.width, Screen.height, 0));
		currentCombo = new Dictionary<string, GateReleaseManager.ComboLineContainer>();
		dropPositions = new float[14];

		testMode = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().testMode;
		if(testMode)
		{
			repeatAllCombos = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().playAllCombos;
			if(!repeatAllCombos)
			{
				comboToRepeat = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().comboToRepeat;
			}
		}

		// Splits the half-width into 13 steps and places columns two steps apart. With winSize.x =
		// 6.5 the step is 0.5, column 0 sits at -6 and column 12 at 6.
		float dropDistancePlacement = winSize.x / 13;
		this.dropPositions[0] = -winSize.x + dropDistancePlacement;
		for(int i = 1; i < 13; i++)
		{
			this.dropPositions[i] = this.dropPositions[i - 1] + dropDistancePlacement * 2;
		}

		// Drops spawn below the top edge by the height of the score bar.
		float scoreOffset = GameObject.FindGameObjectWithTag("ScoreBar").GetComponent<RectTransform>().sizeDelta.y;
		this.dropSpawnY = winSize.y - scoreOffset;

		Invoke("DropTheDrops", 0.1f);
	}

	public void InvokeDrops()
	{
		Invoke("DropTheDrops", 0.1f);
	}

	public void ClearDrops()
	{
		GameObject[] drops = GameObject.FindGameObjectsWithTag("DropPrefab");
		foreach(GameObject existingDrop in drops)
		{
			Destroy(existingDrop);
		}

		CancelInvoke("DropTheDrops");
		// Removes the existing drops and restarts the loop after 1.5 seconds. The counters are
		// kept, so the current gate continues.
		Invoke("DropTheDrops", 1.5f);
	}

	public void ClearDropsForGameOver()
	{
		GameObject[] drops = GameObject.FindGameObjectsWithTag("DropPrefab");
		foreach(GameObject existingDrop in drops)
		{
			Destroy(existingDrop);
		}
		
		// Stops the loop without rescheduling it.
		CancelInvoke("DropTheDrops");
	}

	public struct DropData
	{
		public Color color;
		public float xPosition;
		public float timeToNext;
	}

	private DropData GetDataForDropTestMode()
	{
		if(repeatAllCombos || comboToRepeat != 0)
		{
			dropCounter++;
			// When a pass ends, repeat-all mode moves to the next combo ID, wrapping from
			// GetComboCount back to 1. Single-combo mode reloads the same ID.
			if(dropCounter > dropsForGate)
			{
				if(repeatAllCombos)
				{
					comboToRepeat++;
					if(comboToRepeat > GateReleaseManager.GetInstance().GetComboCount())
					{
						comboToRepeat = 1;
					}
				}
				
				dropCounter = 1; //Resetinam krintanciu lasu skaiciuote
				currentCombo = GateReleaseManager.GetInstance().GetComboByID(comboToRepeat);
				if(currentCombo != null)
				{
					dropsForGate = currentCombo.Count;
				}
				else
				{
					return ErrorDrop("Combo");
				}
			}

			GateReleaseManager.ComboLineContainer line;
			if(currentCombo.TryGetValue(dropCounter.ToString(), out line))
			{
				DropData nextDrop;
				// Colour 8 picks a random colour among the first N, with N parsed from
				// GetCurrentComboLevel(true). Other values are 1-based indices into dropColors.
				if(line.dropColor == 8)
				{
					nextDrop.color = dropColors[UnityEngine.Random.Range(0,int.Parse(GateReleaseManager.GetInstance().GetCurrentComboLevel(true)))];
				}
				else
				{
					nextDrop.color = dropColors[line.dropColor - 1];
				}
				nextDrop.xPosition = dropPositions[line.dropLocation - 1];
				nextDrop.timeToNext = line.ttn;

				//paskutinio nukritusio laso ttn = 2
				if(dropCounter == dropsForGate)
				{
					// The last line of each pass waits 2 seconds before the next pass starts.
					nextDrop.timeToNext = 2;
				}

				return nextDrop;
			}

			return ErrorDrop("ComboLine");
		}
		else
		{
			// Falls back to normal play when repeat-all is off and comboToRepeat is 0.
			return GetDataForDrop();
		}
	}

	private DropData GetDataForDrop()
	{
		try
		{
			//Jei zaidimas kombinacijos stadijoje, tai atlikus visas kriti gauname nauja combo ir pries tai didiname comboCounter.
			dropCounter++;
			// A new gate is fetched only when no combo passes remain and the current run is used
			// up.
			if(comboCounter == 0 && dropCounter > dropsForGate)
			{
				dropCounter = 1; //Resetinam krintanciu lasu skaiciuote
				gateData = GateReleaseManager.GetInstance().GetNextGate(); //Sykis
				comboCounter = gateData.Combo; //Combo trukme => skaiciuoja kombinaciju kartus
				if(comboCounter > 0) //Jei combo
				{
					currentCombo = GateReleaseManager.GetInstance().GetRandomCombo(gateData.Colors); //Renkam combo pagal stadija
					if(currentCombo != null)
					{
					  	dropsForGate = currentCombo.Count;
					}
					else
					{
						return ErrorDrop("Combo");
					}
				}
				else //Nesame kombinacijos
				{
					// Random.Range with ints excludes the upper bound, so the + 1 lets dropMax
					// itself occur.
					dropsForGate = UnityEngine.Random.Range(gateData.dropMin, gateData.dropMax + 1); //Renkamasi tik cia, kitapus skaicius fiksuotas ir sumaztinamas tikrinant combo skaiciuote
				}
			}

			if(comboCounter > 0) //Jei combo
			{
				DropData nextDrop;

				// The previous pass has ended but passes remain, so another random combo is drawn
				// for the same gate.
				if(dropCounter > dropsForGate)
				{
					dropCounter = 1; //Resetinam krintanciu lasu skaiciuote
					currentCombo = GateReleaseManager.GetInstance().GetRandomCombo(gateData.Colors);
					if(currentCombo != null)
					{
						dropsForGate = currentCombo.Count;
					}
					else
					{
						return ErrorDrop("Combo");
					}
				}

				GateReleaseManager.ComboLineContainer line;
				// Combo lines are keyed by their 1-based position as a string.
				if(currentCombo.TryGetValue(dropCounter.ToString(), out line))
				{
					if(line.dropColor == 8)
					{
						nextDrop.color = dropColors[UnityEngine.Random.Range(0,gateData.Colors)];
					}
					else
					{
						nextDrop.color = dropColors[line.dropColor - 1];
					}
					nextDrop.xPosition = dropPositions[line.dropLocation - 1];
					nextDrop.timeToNext = line.ttn;

					// A pass counts as done on its last line. With Combo = 2 and three-line
					// combos, drops 1 to 3 come from one combo and the next three from a second
					// random combo. The call after that finds comboCounter at 0 and fetches the
					// next gate.
					if(dropCounter == dropsForGate)
					{
						this.comboCounter--;
					}
					return nextDrop;
				}
				else
				{
					return ErrorDrop("ComboLine");
				}
			}
			else //If nera combo
			{
				DropData nextDrop;
				// The colour index is drawn from the first gateData.Colors entries; the int upper
				// bound is exclusive.
				nextDrop.color = dropColors[UnityEngine.Random.Range(0, gateData.Colors)]; //Sumaisom spalvas
				nextDrop.xPosition = GetComponent<PositionGenerator>().GetSpawnPoint();
				// The float overload of Random.Range can return either bound.
				nextDrop.timeToNext = UnityEngine.Random.Range(gateData.releaseMin, gateData.releaseMax); //Laukiam releaseMin ir releaseMax sekundziu
				return nextDrop;
			}
		}
		catch
		{
			// Any exception while building the drop becomes an error drop, so the loop keeps
			// running.
			return ErrorDrop("Method");
		}
	}

	private DropData ErrorDrop(string message)
	{
		// Resetting both counters makes the next call fetch a new gate, and the zero delay
		// schedules that call at once.
		this.comboCounter = 0;
		this.dropsForGate = 0;
		DropData errorDrop;
		errorDrop.color = Color.black;
		errorDrop.xPosition = 0;
		errorDrop.timeToNext = 0;
		return errorDrop;
	}
	
	public void DropTheDrops()
	{
		//generuojam duomenis
		DropData data;
		if(this.testMode)
		{
			data = GetDataForDropTestMode();
			GameObject.FindGameObjectWithTag("GamePlayUI").GetComponent<GamePlayScript>().UpdateTestLabels((repeatAllCombos || comboToRepeat != 0));
		}
		else
		{
			data = GetDataForDrop();
		}
		
		// A black colour marks an error drop, so nothing is spawned but the loop is still
		// rescheduled.
		if(data.color != Color.black)
		{
			//instatiinam nauja lasa
			GameObject newDrop = Instantiate(drop, new Vector3(data.xPosition, this.dropSpawnY, 0), Quaternion.Euler(Vector3.zero));
		
			//nudazom tinkama spalva
			newDrop.GetComponent<Renderer>().material.color = data.color;
		}

		//invokinam dropsus
		Invoke("DropTheDrops", data.timeToNext);
	}
}
