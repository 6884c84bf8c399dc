using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/**
 * @file WaterManager.cs
 * @brief This class manages all water related tasks, such as drawing a new layer, animating the 
 * roulette spinner, etc.
 */

/** 
 * @class WaterManager
 * @brief This manages all water related tasks, such as drawing a new layer, animating the 
 * roulette spinner, etc.
 */
public class WaterManager : MonoBehaviour
{
	private List<GameObject> waterObjects;/**< A list of ice cube objects and water objects stored in bottle */
	private Vector3 winSize; /**< Full screen size */
	private bool rouletteStopped; /**< Determines if the roulette has been stopped or if it's still spinning */
	public GameObject staticWave; /**< Water layer prefab used in drawWave() */
	public GameObject iceCube; /**< Ice Cube prefab used in drawIceCube() */
	public Color[] colors; /* < Colors that can exist in the game, this is fetched from the DropManager */
	public Color[] highlightedColors;/* < Highlighted colors that can exist in the game, this is fetched the DropManager */
	private string[] bonusLabels = {"Swipe", "Mega", "Super", "Insane", "Crazy", "Epic", "Unreal"}; /**< Labels used to signal streaks in the bottle */
	private bool netherlands; /**< True if user has poured the flag of the Netherlands */
	private bool colombia; /**< True if user has poured the flag of Columbia */
	private bool ukraine; /**< True if user has poured the flag of Ukraine */
	private bool rouletteUsed;/**< True if the user has started clearing water objects using the roulette */
	private int rainmanCounter;/**< Live count of the number of water objects cleared by rouletee */
	private int[] beProudColorIndexes={3,1,6,2,0,4}; /**< Color indexes needed for the can 'Be Proud' Poured from bottom to top */

	private int[] netherlandColorIndexes={1,5,4};/**< Color indexes needed for the can 'Netherlands' Poured from bottom to top */

	private int[] colombiaColorIndexes={4,1,2,2};/**< Color indexes needed for the can 'Colombia' Poured from bottom to top */

	private int[] ukraineColorIndexes={2,2,1,1};/**< Color indexes needed for the can 'Ukraine' Poured from bottom to top */

	private string[] colorStringArray={"orange", "blue", "yellow", "purple", "red", "white", "green"}; /**<String to access color combos from DataManager */
	public float highlightTime = 0.1f; /** Amount of time to highlight the layer when roulette is spinning, and it's waiting for user to stop the roulette. */
	CanManager canManager; /**<CanManager is used to check and reward cans */
	private int waveScale = -1; /**< used to alternatively draw the water layer above and below the current layer to ensure sufficient contrast between layers */
	public AudioSource RouletteStep; /**< Audio for rien on left of roulette, switching colors on roulette spinners*/
	public AudioSource rouletteWin;/**< Audio for rein on right of roulette, switching colors on roulette spinners*/
	private int rouletteCounter;/**< Holds the color being highlighted while spinning */
	private float localHighlightTime; /**< Holds the locally adjusted time of rouletteTime to produce the desired effect */
	private int objectCounter; /* #< Holds the index of the next water layer to be drawn, and the total number of objects in the bottle */
	public GameObject gameOverContainer;/**< Contains the 3 way / share popup */

	/*!
	 * \brief  Initialization
	 *
	 * 
	 * \return Void
	 */
	void Awake(){
		winSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		canManager = GameObject.FindGameObjectWithTag ("GameScripts").GetComponent<CanManager> (); // Set cam manager reference
		waterObjects = new List<GameObject>();

	}


	/*!
	 * \brief  Store reference to dropManager
	 *
	 * 
	 * \return Void
	 */
	void Start(){
		colors = GameObject.FindGameObjectWithTag ("GamePlayScripts").GetComponent<DropManager> ().dropColors; //Get Colors
		highlightedColors = GameObject.FindGameObjectWithTag ("GamePlayScripts").GetComponent<DropManager> ().highlightedColors; //Get Colors

	}
	/*!
	 * \brief  Game over script, executes on a game over
	 *
	 * Saves the user data, clears the bottle and shows the 'Game Over' popup
	 * 
	 * \return Void
	 */
	public void GameOver(){
		canManager.SaveUserData ();
		gameOverContainer.SetActive (true);
		GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<Animator>().SetTrigger("GameOver");
		GameObject.FindGameObjectWithTag ("GamePlayScripts").GetComponent<DropManager> ().ClearDropsForGameOver ();	

		ClearWaves ();
		GameObject.FindGameObjectWithTag ("GameOverCanvas").GetComponent<GameOverPopUpScript> ().ShowGameOverPopup(GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<GamePlayScript>().GetScore ());

	}

	/*!
	 * \brief  Clears waveObjects
	 *
	 * Executes while the game over popup is animating on game over.
	 * 
	 * \return Void
	 */
	void ClearWaves(){
		for (int i = 0; i < waterObjects.Count; i++) {
						// Every layer and the live water slide down by twice the half-screen
						// height, which takes them off screen.
						waterObjects [i].GetComponent<IndexScript> ().MoveWaterDownForGameOver(winSize.y*2);
		}
		GetComponent<Water> ().MoveWaterDownForGameOver (winSize.y * 2);
	}


	/*!
	 * \brief  Get the highlighted color associated with the argument color
	 *
	 * Colors used in the game have a highlighted variant which helps to make the roulette not drag on for
	 * too long.
	 *
	 * \param  color: Color of the original dropColor
	 * \return Color: Highlighted variant of the same color fetched from DataManager
	 */
	private Color GetHighlightedColor(Color color){
		for(int i = 0;i< colors.Length;i++){
			if(colors[i]==color){
				return highlightedColors[i];
			}
		
		}
		// A color that isn't in colors falls back to white.
		return Color.white;
	}

	/*!
	 *  \brief Get Color to access DataManager colors
	 *
	 * colorStringArray has variations of the colors compatible with the variable names in the DataManager and 
	 * their pairs need to match the colors directly below
	 * 
	 * 
	 *  \param Color: Current color to be substituted with dataManager color string
	 * \return String: Corresponding color string from colorStringArray
	 */
	public string GetCanManagerColor(Color color){
		for(int i = 0;i< colors.Length;i++){
			if(colors[i]==color){
				return colorStringArray[i];
			
			}
		}
		// An unknown color returns "none", which is the key CanManager receives.
		return "none";
	}

	/*!
	 * \brief  Draw a wave object layer
	 *
	 * Set the parameters and draw the semi-transparent layer
	 * 
	 * \param  position: The world x and y coordinates to draw the ice cube at in world space
	 * \param  color: Color of layer to draw     
	 * \param  size: The height and width of the layer  
	 * \param  add: True if the object should be added to waterObjects list
	 * \return GameObject: The object that was drawn
	 */
	public GameObject DrawWave(Vector3 position, Color color, Vector2 size, bool add = true){
		MoveUpObjects ();
		// The sign alternates on each wave, so neighboring layers are drawn flipped and stay
		// distinct from each other.
		waveScale *= -1;
		GameObject newWater = Instantiate (staticWave, position, new Quaternion());
		newWater.GetComponent<StaticWaveScript> ().SetSize (size.x, size.y, waveScale);
		newWater.GetComponent<StaticWaveScript> ().SetColor (color,GetHighlightedColor(color));
		newWater.GetComponent<IndexScript> ().objectHeight = size.y;
		newWater.GetComponent<IndexScript> ().index = objectCounter;
		newWater.GetComponent<IndexScript> ().objectType=IndexScript.WaterType.Wave;
		newWater.GetComponent<IndexScript> ().objectStreakCounter = GetComponent<Water>().dropStreakCounter;
		if (add) {
			waterObjects.Add (newWater);
		}
		objectCounter++;
		return newWater;

	}


	/*!
	 * \brief  Highlight the next colorin the scroll
	 *
	 * Starts the roulette that highlights colors present in the bottle
	 * 
	 * \return Void
	 */
	public void HighlightNext(){
		if (rouletteStopped) {
				
			localHighlightTime += highlightTime;
			// Once the roulette is stopped, each step lengthens the highlight by highlightTime.
			// The value wraps back to 0 when it reaches 1 second.
			if(localHighlightTime >= 1.0f){
				localHighlightTime=0.0f;
			}
		}
		
		rouletteCounter--;
		if (rouletteCounter < 0) {
			// The counter wraps to Count, which stands for the live top water, so the roulette
			// cycles from the top down through every layer.
			rouletteCounter = waterObjects.Count;
			
		}
		HighlightObject ();
	}
	
	
	
	
	public void StartRoulette(){
		rouletteStopped = false;
		localHighlightTime = highlightTime;
		rouletteCounter = waterObjects.Count;

		HighlightObject ();
	}

	/*!
	 * \brief  Highlight color user selected to clear from the bottle
	 *
	 * This is a coroutine and flickers on/off the currently selected color on the bottle
	 * 
	 * \param  color: Selected color to clean
	 * \return Void
	 */
	public IEnumerator HighlightThisColor(Color color){
		bool highlightTop=false;
		List<GameObject> highlightedObjects = new List<GameObject> ();
		for (int i = 0; i < waterObjects.Count; i++) {
						if (waterObjects [i].GetComponent<IndexScript> ().GetColor () == color) {
								highlightedObjects.Add (waterObjects [i]);
						}
				}


		if (GetComponent<Water> ().water.color == color) {
			highlightTop =true;
		}

		rouletteWin.Play ();
		foreach (GameObject wave in highlightedObjects) {
			wave.GetComponent<IndexScript>().HighlightObjectColor ();
		}
		if (highlightTop) {
						GetComponent<Water> ().HighlightObjectColor (GetHighlightedColor (color));
				}
			
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));
		foreach (GameObject wave in highlightedObjects) {
			wave.GetComponent<IndexScript>().CancelHighlightObjectColor ();
		}
		if (highlightTop) {
			GetComponent<Water> ().CancelHighlightObjectColor ();
		}


		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));
		rouletteWin.Play ();
		foreach (GameObject wave in highlightedObjects) {
			wave.GetComponent<IndexScript>().HighlightObjectColor ();
		}
		if (highlightTop) {
						GetComponent<Water> ().HighlightObjectColor (GetHighlightedColor (color));
				}
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));
		foreach (GameObject wave in highlightedObjects) {
			wave.GetComponent<IndexScript>().CancelHighlightObjectColor ();
		}
		if (highlightTop) {
			GetComponent<Water> ().CancelHighlightObjectColor ();
		}

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));
		rouletteWin.Play ();
		foreach (GameObject wave in highlightedObjects) {
			wave.GetComponent<IndexScript>().HighlightObjectColor ();
		}
		if (highlightTop) {
						GetComponent<Water> ().HighlightObjectColor (GetHighlightedColor (color));
				}
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));
		foreach (GameObject wave in highlightedObjects) {
			wave.GetComponent<IndexScript>().CancelHighlightObjectColor ();
		}
		if (highlightTop) {
			GetComponent<Water> ().CancelHighlightObjectColor ();
		}
	

	}

	/*!
	 * \brief  Highlight the object with the current color
	 *
	 * Account for the streakbar when you try to highlight
	 * 
	 * \return Void
	 */
	void HighlightObject(){
		this.RouletteStep.Play ();
		// A counter equal to the list count stands for the live water on top. If that water is
		// empty (streak 0), the roulette steps down to the topmost stored layer instead.
		if(rouletteCounter == waterObjects.Count){
			if(GetComponent< Water>().dropStreakCounter==0){
				rouletteCounter--;
			
				waterObjects[rouletteCounter].GetComponent<IndexScript>().HiglightObject(localHighlightTime);
			}
			else{
				StartCoroutine (GetComponent<Water>().HighlightObject(localHighlightTime,GetHighlightedColor(GetComponent<Water>().water.color)));
			}
		}
		else{
			waterObjects[rouletteCounter].GetComponent<IndexScript>().HiglightObject(localHighlightTime);
				}
	}


	public void StopRoulette(){
		rouletteStopped = true;

	}
	/// <summary>
	/// This recurses after each removal and restarts the scan from the bottom. It assumes
	/// RemoveForRoulette takes the object out of waterObjects; otherwise the same object would
	/// match forever.
	/// </summary>
	private void RunThroughRoulette(Color color){
		for (int i = 0; i < waterObjects.Count; i++) {
						if (waterObjects [i].GetComponent<IndexScript> ().GetColor () == color) {
								waterObjects [i].GetComponent<IndexScript> ().RemoveForRoulette ();
				rainmanCounter++;
								RunThroughRoulette (color);
								break;
						}
				}
	}

	public void CleanColor(Color color){
		rainmanCounter = 0;
		RunThroughRoulette (color);
		if (GetComponent<Water> ().dropStreakCounter != 0 && GetComponent<Water> ().water.color == color) {
				
				GetComponent<Water>().RemoveForRoulette();
				rainmanCounter++;
		}
		AlignWaterLayers ();
		// Index 4 in colors is the color treated as red here, matching "red" in colorStringArray.
		if (color == colors [4]) {
						canManager.CheckBetOnRed (true);
				} else {
						canManager.CheckBetOnRed (false);
				}
		// Clearing at least 10 layers in one roulette, counting the live water, grants this can.
		if (rainmanCounter >= 10) {
			canManager.GetRainManCan();
		}
		rouletteUsed = true;
		CheckDieHard ();

	}
	private void CheckDieHard(){

		// This can is granted only after the roulette has been used and the bottle is fully empty,
		// with no stored layers and no water in progress.
		if (waterObjects.Count == 0 && rouletteUsed && GetComponent<Water> ().dropStreakCounter==0) {
			canManager.GetDieHard();
				}

	}
	private void AlignWaterLayers(){
		// Layers are stacked from just above the footer, each placed at the running sum of the
		// heights below it.
		float posy = -winSize.y + GameObject.FindGameObjectWithTag ("Footer").GetComponent<FooterScript> ().objectSize.y;

		for(int i = 0 ;i< waterObjects.Count;i++){

			waterObjects[i].GetComponent<IndexScript>().MoveWaterToHeight (posy);
			posy += waterObjects[i].GetComponent<IndexScript>().objectHeight;

		}
	}
	
	/*!
	 * \brief  Draw an ice cube object layer
	 *
	 * Set the parameters and draw the opaque layer
	 * 
	 * \param  position: The world x and y coordinates to draw the ice cube at in world space
	 * \param  color: Color of layer to draw     
	 * \param  size: The height and width of the layer  
	 * \param  add: True if the object should be added to waterObjects list
	 * \return GameObject: The object that was drawn
	 */
	public GameObject DrawIceCube(Vector3 position, Color color, Vector2 size, bool add = true){

		MoveUpObjects ();

		GameObject newIceCube = Instantiate (iceCube, position, new Quaternion());
		newIceCube.GetComponent<IceCubeScript> ().SetSize (size.x, size.y);
		newIceCube.GetComponent<IceCubeScript> ().SetColor (color,GetHighlightedColor(color));
		newIceCube.GetComponent<IndexScript> ().objectHeight = size.y;
		newIceCube.GetComponent<IndexScript> ().index = objectCounter;
		newIceCube.GetComponent<IndexScript> ().objectType=IndexScript.WaterType.IceCube;
		newIceCube.GetComponent<IndexScript> ().objectStreakCounter = GetComponent<Water>().dropStreakCounter;
		if (add) {
						waterObjects.Add (newIceCube);
				}
		objectCounter++;

		UpdateSwipeLabels ();
		CheckBeProud ();
		CheckFlags ();

		return newIceCube;
	}
	private void CheckFlags(){
		if (CheckColombia ()) {
			colombia =true;
				}
		if (CheckNetherlands ()) {
			netherlands = true;
				}
		if (CheckUkraine ()) {
			ukraine = true;
				}
		// The flags stay set for the rest of this object's life, so the three flags can be poured
		// at different times.
		if (colombia && ukraine && netherlands) {
			canManager.GetBonVoyage();
				}


	}

	/// <summary>
	/// This scans from the bottom for consecutive ice cubes matching the sequence. A mismatch
	/// resets the match and resumes from the cube after the one where the broken match began.
	/// </summary>
	private bool CheckNetherlands(){
		int index = 0;
		int counter = 0;
		while(waterObjects.Count>0 && index < waterObjects.Count){

			if(waterObjects[index].GetComponent<IndexScript>().objectType==IndexScript.WaterType.IceCube && waterObjects[index].GetComponent<IndexScript>().GetColor ()==colors[netherlandColorIndexes[counter]]){
				
				counter++;
			}else{
				index-=counter;
				counter=0;
			}
			if(counter >= netherlandColorIndexes.Length){
				counter=0;
				return true;
			}
			index++;
		}
		return false;

	}
	
	private bool CheckUkraine(){
		int index = 0;
		int counter = 0;
		while(waterObjects.Count>0 && index < waterObjects.Count){
			
			if(waterObjects[index].GetComponent<IndexScript>().objectType==IndexScript.WaterType.IceCube && waterObjects[index].GetComponent<IndexScript>().GetColor ()==colors[ukraineColorIndexes[counter]]){
				
				counter++;
			}else{
				index-=counter;
				counter=0;
			}
			if(counter >= ukraineColorIndexes.Length){
				counter=0;
				return true;
			}
			index++;
		}
		return false;
		
	}
	
	private bool CheckColombia(){
		int index = 0;
		int counter = 0;
		while(waterObjects.Count>0 && index < waterObjects.Count){
			
			if(waterObjects[index].GetComponent<IndexScript>().objectType==IndexScript.WaterType.IceCube && waterObjects[index].GetComponent<IndexScript>().GetColor ()==colors[colombiaColorIndexes[counter]]){
				
				counter++;
			}else{
				index-=counter;
				counter=0;
			}
			if(counter >= colombiaColorIndexes.Length){
				counter=0;
				return true;
			}
			index++;
		}
		return false;
		
	}

	private void CheckBeProud(){
		int index = 0;
		int counter = 0;
		while(waterObjects.Count>0 && index < waterObjects.Count){

			if(waterObjects[index].GetComponent<IndexScript>().objectType==IndexScript.WaterType.IceCube && waterObjects[index].GetComponent<IndexScript>().GetColor ()==colors[beProudColorIndexes[counter]]){

				counter++;
			}else{
				index-=counter;
				counter=0;
			}
			// The can is checked for every full match found, and matching goes on after a reset,
			// so one pour can trigger it more than once.
			if(counter >= beProudColorIndexes.Length){
				canManager.GetBeProudCan();
				counter=0;
			}
			index++;
		}

	}
	
	
	/*!
	 * \brief  Move water objects up to prepare and space to draw a new layer
	 *
	 * Moves up the layer of every static wave and ice cube in the scene
	 * 
	 * \return Void
	 */
	private void MoveUpObjects(){
		GameObject[] staticWaves =GameObject.FindGameObjectsWithTag ("StaticWave");
		foreach(GameObject wave in staticWaves){
			wave.GetComponent<StaticWaveScript>().MoveUpLayer();
		}
		GameObject[] iceCubes = GameObject.FindGameObjectsWithTag ("IceCube");
		foreach (GameObject cube in iceCubes) {

						cube.GetComponent<IceCubeScript>().MoveUpLayer();
		}


	}

	public void CheckObjectsBeforeRemoval(int index, float objectHeight, IceCubeScript.Direction direction){

		int streakStartIndex = index;
		if (waterObjects [index].GetComponent<IndexScript>().objectType ==IndexScript.WaterType.IceCube) {

			for(int i = index;i>=0 ;i--){

				// This walks down from the swiped cube while the cubes below it share its content
				// color, to find the lowest cube of the block.
				if(waterObjects[i].GetComponent<IndexScript>().objectType ==IndexScript.WaterType.IceCube&& waterObjects[i].transform.FindChild ("IceCubeContent").GetComponent<Renderer> ().material.color == waterObjects [index].transform.FindChild ("IceCubeContent").GetComponent<Renderer> ().material.color ) {
					streakStartIndex = i;
				}
				else{
					break;

				}
			}

			int streakEndIndex = streakStartIndex;
			for (int i = streakEndIndex; i + 1 <waterObjects.Count && waterObjects[i+1].GetComponent<IndexScript>().objectType ==IndexScript.WaterType.IceCube&& waterObjects[i+1].transform.FindChild ("IceCubeContent").GetComponent<Renderer> ().material.color == waterObjects [streakStartIndex].transform.FindChild ("IceCubeContent").GetComponent<Renderer> ().material.color ; i++) {
				streakEndIndex++;
			}
            
			GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<GamePlayScript> ().PlayMultiplierAnimation (streakEndIndex - streakStartIndex + 1,waterObjects[index].transform.position, GetCanManagerColor(waterObjects [index].GetComponent<IndexScript>().GetColor()));
			// The cube at streakStartIndex is destroyed each time, which assumes DestroyMe removes
			// it from the list so the next cube moves into that index.
			for (int i = streakStartIndex; i <= streakEndIndex; i++) {
				canManager.CheckIceBlockCan(GetCanManagerColor(waterObjects [streakStartIndex].GetComponent<IndexScript>().GetColor()));
				waterObjects [streakStartIndex].GetComponent<IceCubeScript> ().DestroyMe (direction);
			
			}

		} else {
			Destroy (waterObjects[index]);

			RemoveObject(index,objectHeight);
		}


	}

	public void RemoveObject(int index, float objectHeight){

        //Move objects after index down by objectHeight and reupdate indexes
        Debug.Log("I Love it "+index + "\t"+objectHeight);
            for (int i = index+1; i < waterObjects.Count; i++) {
                waterObjects[i].GetComponent<IndexScript>().index--;
                waterObjects[i].GetComponent<IndexScript>().MoveWaterDown(objectHeight);
                
            }
           
            objectCounter--;
           
            waterObjects.RemoveAt(index);
            // Only taken when the removed layer was the topmost one and the layer now on top is a
            // wave, so that wave has to be merged back into the live top water.
            if (waterObjects.Count > 0 && index==waterObjects.Count && waterObjects [index - 1].GetComponent<IndexScript> ().objectType == IndexScript.WaterType.Wave && index==waterObjects.Count) {
       

                    // With no streak in progress, the top wave is folded back into the live water.
                    // It takes over that wave's streak count and color, and the wave object is
                    // destroyed.
                    if (GetComponent<Water> ().dropStreakCounter == 0) {
                GetComponent<Water> ().ChangeWaterPositionDown (objectHeight);
                GetComponent<Water> ().ToggleWaterVisibility (true);
                GetComponent<Water> ().notFirstDrop = false;
                        GetComponent<Water> ().dropStreakCounter = waterObjects [index - 1].GetComponent<IndexScript> ().objectStreakCounter;
                GetComponent<Water> ().UpdateWaterMaterial (waterObjects [index - 1].GetComponentInChildren<Renderer> ().material.color);
                Destroy (waterObjects [index - 1]);
                        waterObjects.RemoveAt (index - 1);
                objectCounter--;


                    } else {
                        // The live water and the exposed wave share a color, so their drop counts
                        // combine. The merged count decides whether the result stays water or
                        // becomes an ice cube.
                        if (GetComponent<Water> ().water.color == waterObjects [index - 1].GetComponentInChildren<Renderer> ().material.color) {
                                                
                        GetComponent<Water>().dropStreakCounter+=waterObjects[index - 1].GetComponent<IndexScript>().objectStreakCounter;


                        if(GetComponent<Water>().dropStreakCounter < GetComponent<Water>().numberOfDropsForStreak){
                            GetComponent<Water>().MoveWaterDown(objectHeight);
                            waterObjects[index - 1].GetComponent<IndexScript>().DestroyWithDelay(null);
                            waterObjects.RemoveAt(index - 1);
                            objectCounter--;
                        }else{

                            GetComponent<Water>().MoveWaterDown(objectHeight);
                            // The count is reduced by one full streak. For example, 7 combined
                            // drops with 5 per streak leave 2, and the water keeps showing as
                            // partly filled.
                            GetComponent<Water>().dropStreakCounter = GetComponent<Water>().dropStreakCounter - GetComponent<Water>().numberOfDropsForStreak;
                            objectCounter--;
                            if (GetComponent<Water>().dropStreakCounter == 0) {
                                GetComponent<Water>().notFirstDrop = false;
                            }else{
                                GetComponent<Water>().notFirstDrop = true;
                            }
                            // The new cube is placed so its bottom lines up with the old wave's
                            // bottom. The y offset is the water height minus the old wave height,
                            // since the cube is taller.
                            GameObject newIceCube=  DrawIceCube(new Vector3(waterObjects[index - 1].transform.position.x , waterObjects[index - 1].transform.position.y+ (GetComponent<Water>().waterHeight-waterObjects [index - 1].GetComponent<IndexScript> ().objectHeight), waterObjects[index - 1].transform.position.z),waterObjects[index - 1].GetComponentInChildren<Renderer>().material.color ,new Vector2(2*winSize.x, GetComponent<Water>().waterHeight));
                            newIceCube.GetComponent<IndexScript>().objectStreakCounter = GetComponent< Water>().numberOfDropsForStreak;
                            bool lastDrop = false;
                            if(GetComponent<Water>().dropStreakCounter==0){
                                lastDrop = true;
                            }
                            newIceCube.GetComponent<IceCubeScript>().NeedToDestoryWave(waterObjects[index - 1], lastDrop);
                            waterObjects.RemoveAt(index - 1);
                        }
                    } else {

                        GetComponent<Water>().MoveWaterDown(objectHeight);

                        }
                    }
            }
       else if (waterObjects.Count>1&& index!=0&&index < waterObjects.Count && waterObjects [index].GetComponent<IndexScript> ().objectType == IndexScript.WaterType.Wave && waterObjects [index - 1].GetComponent<IndexScript> ().objectType == IndexScript.WaterType.Wave) {
			            GetComponent<Water> ().MoveWaterDown (objectHeight);
			if (waterObjects [index-1].GetComponentInChildren<Renderer> ().material.color == waterObjects [index].GetComponentInChildren<Renderer> ().material.color) {
				// The combined drop count of the two waves. Below the streak size they stay a
				// single taller wave, and at or above it a cube is formed.
				int streakCounter=waterObjects[index-1].GetComponent<IndexScript>().objectStreakCounter+waterObjects[index].GetComponent<IndexScript>().objectStreakCounter;
				if(streakCounter < GetComponent<Water>().numberOfDropsForStreak){

					// The merged wave is drawn with add=false and inserted at the slot by hand.
					// Adding it would append it at the top of the bottle instead.
					GameObject newWave=DrawWave(new Vector3(waterObjects[index-1].transform.position.x,waterObjects[index-1].transform.position.y+ waterObjects[index].GetComponent<IndexScript>().objectHeight , waterObjects[index-1].transform.position.z),waterObjects[index-1].GetComponentInChildren<Renderer>().material.color ,new Vector2(2*winSize.x,waterObjects [index-1].GetComponent<IndexScript> ().objectHeight+ waterObjects[index].GetComponent<IndexScript>().objectHeight),false);
					newWave.GetComponent<IndexScript>().objectStreakCounter=streakCounter;
					newWave.GetComponent<IndexScript>().index=index-1;   
					newWave.GetComponent<IndexScript>().ToggleVisibility(false);     
					waterObjects[index-1].GetComponent<IndexScript>().DestroyWithDelay(newWave);
					waterObjects[index].GetComponent<IndexScript>().DestroyWithDelay(null);
					// It is inserted first, then index+1 (the old upper wave) and index-1 (the old
					// lower wave) are removed. The higher position is removed first so the lower
					// one doesn't shift.
					waterObjects.Insert(index,newWave);
					waterObjects.RemoveAt(index+1);
					waterObjects.RemoveAt(index-1);
					for(int i = index;i<waterObjects.Count;i++){
						waterObjects[i].GetComponent<IndexScript>().index--;

					}
					// Two objects are replaced by one, but DrawWave already added 1 to
					// objectCounter, so 2 are taken off to give a net change of -1.
					objectCounter-=2;

				}else{

					GameObject newIceCube=  DrawIceCube(new Vector3(waterObjects[index - 1].transform.position.x , waterObjects[index - 1].transform.position.y+(GetComponent<Water>().waterHeight-waterObjects [index - 1].GetComponent<IndexScript> ().objectHeight), waterObjects[index - 1].transform.position.z),waterObjects[index - 1].GetComponentInChildren<Renderer>().material.color ,new Vector2(2*winSize.x, GetComponent<Water>().waterHeight),false);
					newIceCube.GetComponent<IndexScript>().objectStreakCounter =GetComponent<Water>().numberOfDropsForStreak;
					newIceCube.GetComponent<IndexScript>().index=index-1;
					// These are the drops left over after one streak forms a cube. For example, 3
					// + 4 with 5 per streak leaves 2 drops for a new wave above the cube.
					int waveCounter=streakCounter-GetComponent<Water>().numberOfDropsForStreak;
					bool lastDrop = false;
					if(GetComponent<Water>().dropStreakCounter==0){
						lastDrop = true;
					}
					newIceCube.GetComponent<IceCubeScript>().NeedToDestoryWave(waterObjects[index - 1], lastDrop);
					waterObjects[index].GetComponent<IndexScript>().DestroyWithDelay(null);
					waterObjects.Insert(index,newIceCube);
					if(waveCounter>0){

						// The leftover wave's height is the two old heights added together minus
						// the cube's height, so the total height of the stack stays the same.
						GameObject newAdjacentWave=DrawWave(new Vector3(waterObjects[index - 1].transform.position.x, waterObjects[index - 1].transform.position.y+ waterObjects[index + 1].GetComponent<IndexScript>().objectHeight,waterObjects[index - 1].transform.position.z), waterObjects[index - 1].GetComponentInChildren<Renderer>().material.color, new Vector2(2*winSize.x, waterObjects[index - 1].GetComponent<IndexScript>().objectHeight+waterObjects[index + 1].GetComponent<IndexScript>().objectHeight-GetComponent<Water>().waterHeight),false);
						newAdjacentWave.GetComponent<IndexScript>().objectStreakCounter=waveCounter;
						newAdjacentWave.GetComponent<IndexScript>().index=index;
						waterObjects.Insert(index+1,newAdjacentWave);
						// The list now holds [old lower, cube, leftover wave, old upper]. The old
						// upper wave is removed first, then the old lower wave, so the indexes
						// still point at the right items.
						waterObjects.RemoveAt(index+2);
						waterObjects.RemoveAt(index-1);

					}
					else{
						waterObjects.RemoveAt(index+1);
						waterObjects.RemoveAt(index-1);

						for(int i = index;i<waterObjects.Count;i++){
							waterObjects[i].GetComponent<IndexScript>().index--;
						}
						
					}
					objectCounter-=2;

				}

			}
            
		}
        else {
            GetComponent<Water>().MoveWaterDown(objectHeight);

        }

        UpdateSwipeLabels ();
		CheckDieHard ();
	}
	
		
	public void HandleFirstLayerDestruction(float objectHeight){
        // If the top stored layer is a wave, it becomes the live water again. If not, or if no
        // layer is left, the live water is hidden and its streak is reset.
        if(waterObjects.Count > 0 && waterObjects[waterObjects.Count-1].GetComponent<IndexScript>().objectType == IndexScript.WaterType.Wave){
            GetComponent<Water>().ChangeWaterPositionDown(objectHeight);
            GetComponent<Water>().ToggleWaterVisibility(true);
            GetComponent<Water>().notFirstDrop = false;
            GetComponent<Water>().dropStreakCounter = waterObjects[waterObjects.Count-1].GetComponent<IndexScript>().objectStreakCounter;
            GetComponent<Water>().UpdateWaterMaterial(waterObjects[waterObjects.Count - 1].GetComponentInChildren<Renderer>().material.color);
            Destroy(waterObjects[waterObjects.Count-1]);
            waterObjects.RemoveAt(waterObjects.Count - 1);
            objectCounter--;
        }else
        {
        GetComponent<Water>().ChangeWaterPositionDown(objectHeight);
        GetComponent<Water>().ToggleWaterVisibility(false);
        GetComponent<Water>().dropStreakCounter = 0;
        }
	}

	private void UpdateSwipeLabels(){
		int index = 0;
		int bonusNameIndex = 0;
		while(waterObjects.Count>0 && index < waterObjects.Count){
			waterObjects[index].GetComponent<IndexScript>().ResetLayer ();
            // A layer lower in the bottle is moved up by more, by the number of objects above it
            // plus one.
            waterObjects[index].GetComponent<IndexScript>().MoveUpLayerBy(waterObjects.Count - index); //Move up the object to adjust the layer
			if(waterObjects[index].GetComponent<IndexScript>().objectType==IndexScript.WaterType.IceCube){
	
				// Set the swipe label and animate it
				waterObjects[index].transform.FindChild ("LabelCanvas/SwipeLabel").GetComponent<Text> ().text = bonusLabels [bonusNameIndex];

				// If there are at least two blocks that are the same color, then increment the multiplier label
				// 		and check to see if we need to reset the multiplier label
				if(index+1 < waterObjects.Count&&waterObjects[index+1].GetComponent<IndexScript>().objectType==IndexScript.WaterType.IceCube&& waterObjects[index].transform.FindChild ("IceCubeContent").GetComponent<Renderer> ().material.color == waterObjects [index+1].transform.FindChild ("IceCubeContent").GetComponent<Renderer> ().material.color){

					bonusNameIndex++;
					// The label sticks at the last entry, "Unreal", for runs longer than the label
					// list.
					if(bonusNameIndex >= bonusLabels.Length){
						bonusNameIndex = bonusLabels.Length-1;
					}
				}
				else{
					bonusNameIndex=0;

				}

			}

			index++;
		}
	}
	
}
