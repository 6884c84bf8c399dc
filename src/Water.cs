/*
 * Simulates and draws a rising pool of spring-driven water. SpawnWater lays out evenly spaced
 * surface points, a LineRenderer, and one quad mesh and one trigger collider per segment.
 * FixedUpdate integrates each point's spring motion, spreads height differences to neighbours and
 * rewrites the quads, while Splash and the repeating Wave inject velocity. DropCollected and the
 * MoveWaterDown methods shift a target level that LateUpdate eases the object toward, and a
 * finished rise that reaches the score bar ends the game. The water material's color serves as the
 * current drop color for streaks and highlights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class  Water: MonoBehaviour
{
	
	private	const float springconstant = 0.02f;
	private	const float damping = 0.04f;
	private	const float spread = 0.05f;
	/// <summary>
	/// Used both as the depth of the surface line and quads and as the velocity kick of the
	/// game-over tsunami.
	/// </summary>
	private	const float z = 100f;


	public GameObject	gamePlayUI;
	public float        waterRiseSpeed = 5f;
	private float       waterSpeed;
	public int			numberOfDropsForStreak = 10;
	public int			scoreForWave = 50;
	public Material		water;
	public Material		waterTop;
	
	private float timeForLerp = 1f;
	public float waterHeight = 280f;
	private bool isGameOver;
	
	public float startScale = 0.1f;

	public AudioSource dropFellSameColor;
	public AudioSource dropFellDifferentColor;
    public AudioSource iceCube;

	public GameObject floater;

    public bool notFirstDrop = false;


    private Color colorBeforeHighlight;


        //water
        LineRenderer Body;
		/// <summary>
		/// Parallel per-point arrays, each of length segment count + 1, all set up by SpawnWater.
		/// </summary>
		float[] xpositions;
		float[] ypositions;
		float[] velocities;
		float[] accelerations;
		GameObject[] meshobjects;
		GameObject[] colliders;
		Mesh[] meshes;
		public GameObject splash;
		public Material mat;
		public GameObject watermesh;
        float scoreBarHeight;
        /// <summary>
        /// Rest height that every point's spring pulls toward.
        /// </summary>
        float baseheight;
        float left;
        float bottom;

        Vector3 oldWaterPosition;
        Vector3 newWaterPosition;


        /// <summary>
        /// Drops of one color collected in the current streak; a full streak is
        /// numberOfDropsForStreak.
        /// </summary>
        public int dropStreakCounter = 0;

	
        Vector3 winSize;

    void Awake()
    {
        // Awake overwrites the inspector values before Start uses waterHeight to size the water.
        GamePlayData.InGameParametes	gameParams = GameObject.FindGameObjectWithTag ("GameScripts").GetComponent<GamePlayData> ().gameParams;

        numberOfDropsForStreak = gameParams.numOfDropsForStreak;
        scoreForWave = gameParams.scoreForWave;
        waterHeight = gameParams.waterHeight;
    }


    void Start()
    {
        // Top-right corner of the screen in world units. The water spans -winSize.x to +winSize.x.
        winSize = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));


        // Game-over height: the full screen height minus the score bar's height.
        scoreBarHeight = winSize.y * 2 - GameObject.FindGameObjectWithTag ("ScoreBar").GetComponent<RectTransform> ().sizeDelta.y;

        waterSpeed = waterRiseSpeed;

        // The surface starts at the screen bottom, and the body extends waterHeight below it.
        SpawnWater(-winSize.x, 2 * winSize.x, -winSize.y, -winSize.y - waterHeight);

        transform.position = new Vector3 (transform.position.x, transform.position.y + GameObject.FindGameObjectWithTag ("Footer").GetComponent<FooterScript> ().objectSize.y, transform.position.z);
        oldWaterPosition = transform.position;
        newWaterPosition = transform.position;


		InvokeRepeating("Wave", 0, 0.5f);

        // Hidden until the first collected drop turns it on.
        ToggleWaterVisibility(false);


        GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>().StartExtraDry();

	}

    public void UpdateWaterMaterial(Color color)
    {
        // water.color doubles as the "current color" read by DropCollected and HighlightObject, so
        // every color change must go through here.
        GetComponent<LineRenderer>().material.color = color;
        water.color = color;
        waterTop.color = color;

        transform.FindChild("WMWaveAnim").GetComponent<Renderer>().material.color = color;
        
    }


    public void Splash(float xpos, float velocity, Color splashColor, float xcolission)
    {
        // Points outside the surface span are ignored. Otherwise x maps proportionally to the
        // nearest point. With 31 points over width 1200, a relative x of 310 gives 30 × 0.258 ≈
        // 7.75, which rounds to index 8.
        if (xpos >= xpositions[0] && xpos <= xpositions[xpositions.Length - 1])
        {
            xpos -= xpositions[0];
            
			int index = Mathf.RoundToInt((xpositions.Length - 1) * (xpos / (xpositions[xpositions.Length - 1] - xpositions[0])));
            velocities[index] += velocity;


            float lifetime = splash.GetComponent<ParticleSystem>().startLifetime;
			// The color is set on the splash template before cloning, so the clone inherits it.
			splash.GetComponent<ParticleSystem> ().startColor = splashColor;

			// Point heights are local, so the water object's y is added.
			Vector3 spawnPos = new Vector3 (xcolission, ypositions [index] - 5f + transform.position.y, 1000f);

			GameObject splashInstance = Instantiate(splash, spawnPos, splash.transform.rotation);

			Destroy (splashInstance , lifetime);
 
        }
    }
    



	public void Wave()
	{
		// Keeps the surface moving by kicking both ends and the middle point every half second.
		velocities[0] += 10;
		velocities [velocities.Length - 1] += 10;

		velocities[velocities.Length/2] += 10;
	}

    public void ToggleWaterVisibility(bool visible)
    {
        MeshRenderer[] waterMeshes = transform.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshRenderer in waterMeshes)
            meshRenderer.enabled = visible;


        GetComponent<LineRenderer>().enabled = visible;
        transform.FindChild("WMWaveAnim").GetComponent<Renderer>().enabled = visible;
    }
	

	
	public void DropCollected(GameObject drop)
    {
        ToggleWaterVisibility(true);
		
		// Height of one drop's rise; for example, 280 / 10 = 28.
		float waterStep = waterHeight / numberOfDropsForStreak;
		

		if (drop.GetComponent<Renderer>().material.color != water.color && dropStreakCounter != 0)		//ako nije u nizu tocno iratia drop, pa je dropStreakCounter != 0
        {
			dropFellDifferentColor.Play();

            // A color change mid-streak draws a wave over the band of streak height (waterStep ×
            // counter), and the new drop starts a fresh streak of 1.
            GetComponent<WaterManager>().DrawWave(new Vector3(0 , newWaterPosition.y - winSize.y , -1), water.color, new Vector2(2f * winSize.x, waterStep * dropStreakCounter),true);
			dropStreakCounter = 1;
        }
        else
		{
			notFirstDrop = true;
            dropStreakCounter += 1;

            // A completed streak draws an ice cube spanning the full waterHeight at the next level
            // and clears the streak.
            if (dropStreakCounter == numberOfDropsForStreak)
			{
                Vector3 waterMoveHeight = new Vector3(
                    newWaterPosition.x,
                    newWaterPosition.y + waterStep,
                    newWaterPosition.z);

                GetComponent<WaterManager>().DrawIceCube(new Vector3(0, waterMoveHeight.y - winSize.y, -1), water.color, new Vector2(2f * winSize.x, waterHeight), true);
                dropStreakCounter = 0;
				notFirstDrop = false;

                iceCube.Play();
			}
			else
			{
				dropFellSameColor.Play();
			}
		}
		
        UpdateWaterMaterial(drop.GetComponent<Renderer>().material.color);

        // Every collected drop raises the target by one step and restarts the ease. If a previous
        // ease was unfinished, the new one starts from its target rather than from the current
        // position.
        oldWaterPosition = newWaterPosition;
        newWaterPosition = new Vector3(
            newWaterPosition.x,
            newWaterPosition.y + waterStep,
            newWaterPosition.z);

		timeForLerp = 0f;
    }
	
	
	
	
	
	public IEnumerator HighlightObject (float highlightTime, Color highlightedColor)
	{
        // Points the arrow at the middle of the current streak band.
        GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<GamePlayScript> ().SetArrowPosition (transform.position.y - winSize.y - ((waterHeight / numberOfDropsForStreak) * dropStreakCounter) / 2f);


        if (water.color != highlightedColor)
        {
            colorBeforeHighlight = water.color;        //if the color is the color of the object in front, than return will get the color it currently has, wich is wrong
        }
        UpdateWaterMaterial(highlightedColor);

		// A positive time waits that long, restores the color and moves on to the next highlight.
		// Otherwise it runs WaterManager's color highlight, waits 1.5 seconds, restores the color
		// and cancels.
		if (highlightTime > 0f) 
		{
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (highlightTime));
			UpdateWaterMaterial (colorBeforeHighlight);

            StopHighlightObject();
		} 
		else
		{
			StartCoroutine (GetComponent<WaterManager> ().HighlightThisColor(colorBeforeHighlight));
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds(1.5f));
			UpdateWaterMaterial (colorBeforeHighlight);
						
			CancelHighlight ();
		}
    }

    public void StopHighlightObject()
    {
        GetComponent<WaterManager>().HighlightNext();
    }


    public void HighlightObjectColor (Color color)
    {
        UpdateWaterMaterial(color);
    }

    public void CancelHighlightObjectColor ()
	{
        UpdateWaterMaterial(colorBeforeHighlight);
    }

	public void CancelHighlight ()
    {        
        GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<GamePlayScript> ().HighlightedDestroyed ();
        GameObject.FindGameObjectWithTag("WaterManager").GetComponent<WaterManager>().CleanColor(colorBeforeHighlight);

    }

	public void RemoveForRoulette()
	{
		GetScoreForWave ();
		// Passes the height of the current streak band.
		GetComponent<WaterManager> ().HandleFirstLayerDestruction (waterHeight / numberOfDropsForStreak * dropStreakCounter);
	}

	void GetScoreForWave()
	{
		GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<GamePlayScript> ().SetScore (scoreForWave, 1);

        //SPAWN FLOATER

		GameObject floaterInstance = Instantiate(floater, transform.position, Quaternion.Euler (Vector3.zero));

		floaterInstance.GetComponent<FloaterScript> ().SetFloaterScore (scoreForWave);
	}

	
	public void MoveWaterDown(float height)
	{
        // If an ease is still running, its start is kept, so the motion continues from the earlier
        // origin toward the lowered target.
        if (timeForLerp >= 1) oldWaterPosition = newWaterPosition;

        newWaterPosition = new Vector3(
            newWaterPosition.x,
            newWaterPosition.y - height,
            newWaterPosition.z);

        timeForLerp = 0f;
    }
	

	
	public void MoveWaterDownForGameOver(float height)
	{
		// tsunami for game over	
		velocities[0] += z;
		velocities [velocities.Length - 1] += z;		
		velocities[velocities.Length/2] += z;

		// Also lowers waterRiseSpeed, and LateUpdate copies that back into waterSpeed after each
		// ease, so later moves stay at speed 2.
		waterSpeed = 2f;

		waterRiseSpeed = 2f;

        if (timeForLerp >= 1) oldWaterPosition = newWaterPosition;

        newWaterPosition = new Vector3(
            newWaterPosition.x,
            newWaterPosition.y - height,
            newWaterPosition.z);

        timeForLerp = 0f;
    }
 
    public void NotGameOver()
    {
        isGameOver = false;
    }

    void GameOver()
    {
        // Set first so that LateUpdate does not call this again on the following frames.
        // NotGameOver clears it, which lets the check fire again.
        isGameOver = true;

        if (gamePlayUI.GetComponent<GamePlayScript>().HasRoulette())
        {
            gamePlayUI.GetComponent<GamePlayScript>().PlayRoulette();
        }
        else
        {
            GameObject.FindGameObjectWithTag("GamePlayUI").GetComponent<GamePlayScript>().PostHighScore();
            Time.timeScale = 1f;
            GetComponent<WaterManager>().GameOver();
        }
    }
		

	#region Water
    public void SpawnWater(float Left, float Width, float Top, float Bottom) {

        // One segment per 40 world units, using integer division; a width of 1200 gives 30
        // segments and 31 points.
        int xNumberOfSegments = Mathf.RoundToInt(Width) * 5 / 200;		// <= OVDE SE ODREDUJE GUST VODE

		 
		int edgecount = xNumberOfSegments + 1;
		Body = gameObject.AddComponent<LineRenderer>();
		Body.material = mat;
		Body.material.renderQueue = 1000;
        
		Body.SetVertexCount(edgecount);
		Body.SetWidth(0.1f,0.1f);
		// Positions are local, so the surface moves with the object as it rises.
		Body.useWorldSpace = false;

		xpositions = new float[edgecount];
		ypositions = new float[edgecount];
		velocities = new float[edgecount];
		accelerations = new float[edgecount];

		meshobjects = new GameObject[xNumberOfSegments];
		meshes = new Mesh[xNumberOfSegments];
		colliders = new GameObject[xNumberOfSegments];



        baseheight = Top;
        bottom= Bottom;
        left = Left;

		transform.FindChild("WMWaveAnim").position = new Vector3(transform.position.x, bottom, transform.position.z);

		
		for(int i = 0; i < edgecount; i++)
		{
			ypositions[i] = Top;
			
			xpositions[i] = left + ((Width * i) / xNumberOfSegments);		//moze se zakomentirat uz clanak
			
            Body.SetPosition(i, new Vector3(xpositions[i], Top, z));
			
			accelerations[i] = 0;
			velocities[i] = 0;
		}
		
		
		for (int i = 0; i < xNumberOfSegments; i++)
		{
			meshes[i] = new Mesh();
			
			Vector3[] vertices = new Vector3[4];
			
			// The top corners follow the surface points and the bottom corners sit at bottom. The
			// triangles 0-1-3 and 3-2-0 fill the quad.
			vertices[0] = new Vector3(xpositions[i], ypositions[i], z);
			vertices[1] = new Vector3(xpositions[i + 1], ypositions[i + 1], z);
			vertices[2] = new Vector3(xpositions[i], bottom, z);
			vertices[3] = new Vector3(xpositions[i + 1], bottom, z);

			Vector2[] uvs = new Vector2[4];
			
			 uvs[0] = new Vector2(0, 1);
			uvs[1] = new Vector2(1, 1);
			uvs[2] = new Vector2(0, 0);
			uvs[3] = new Vector2(1, 0);
			
			int[] tris = new int[6] { 0, 1, 3, 3, 2, 0 };
			
			meshes[i].vertices = vertices;
			meshes[i].uv = uvs;
			meshes[i].triangles = tris;

            meshobjects[i] = Instantiate(watermesh, Vector3.zero, Quaternion.identity);
			meshobjects[i].GetComponent<MeshFilter>().mesh = meshes[i];
			meshobjects[i].transform.parent = transform;
			
			
			
			colliders [i] = new GameObject ();
			colliders [i].name = "Trigger";
			
			var bc = colliders [i].AddComponent <BoxCollider2D> ();
			colliders [i].transform.parent = transform;
						
			// Each trigger is one segment wide and one unit tall, centred half a unit below the
			// surface. Layer 4 is Unity's built-in Water layer.
			colliders [i].transform.position = new Vector3 (left + ((Width * (i + 0.5f)) / xNumberOfSegments), Top - 0.5f, 0);
            colliders[i].transform.localScale = new Vector3(Width / xNumberOfSegments, 1, 1);
			bc.isTrigger = true;
			
			colliders[i].AddComponent<WaterDetector>();
			colliders[i].layer = 4;
			
		}		
	}



	
	void UpdateMeshes()
	{
		// Only the vertices change; the UVs and triangles from SpawnWater are kept.
		for (int i = 0; i < meshes.Length; i++)
		{
			Vector3[] vertices = new Vector3[4];
			
			vertices[0] = new Vector3(xpositions[i], ypositions[i], z);
			vertices[1] = new Vector3(xpositions[i + 1], ypositions[i + 1], z);
			vertices[2] = new Vector3(xpositions[i], bottom, z);
			vertices[3] = new Vector3(xpositions[i + 1], bottom, z);
			
			meshes[i].vertices = vertices;
		}
	}
	

    public void ChangeWaterPositionDown(float height)
    {
        oldWaterPosition = newWaterPosition;
        newWaterPosition = new Vector3(
            oldWaterPosition.x,
            oldWaterPosition.y - height,
            oldWaterPosition.z);

        // Jumps at once with no ease. LateUpdate keeps it there because old and new are equal
        // whenever the lerp has finished.
        transform.position = newWaterPosition;


    }
	

	
	void DestroyWater()
	{
		DestroyImmediate(gameObject.GetComponent<LineRenderer>());
		
		List<GameObject> children = new List<GameObject>();
		// Children are copied to a list first, so the transform is not changed while it is being
		// iterated.
		foreach (Transform child in transform) children.Add(child.gameObject);
		foreach(GameObject child in children) DestroyImmediate(child);
	}
	



    //WATER MOVES DOWN AND UP (WATERMANAGER KNOWS HOW FAST, 

	void LateUpdate()
    {
        //if reached height for next drop
        if (timeForLerp < 1.0f)
        {
            // At waterSpeed 5, an ease lasts about 0.2 seconds.
            timeForLerp += waterSpeed * Time.deltaTime;
            
        }
        else
        {
			waterSpeed = waterRiseSpeed;
            // Game over is checked only after an ease finishes, so the water visibly reaches the
            // bar first.
            if (newWaterPosition.y >= scoreBarHeight && !isGameOver)
            {
                GameOver();
            }
        }



        //lerp between oldWaterPosition and newWaterPosition
        transform.position = Vector3.Lerp(oldWaterPosition, newWaterPosition, timeForLerp);
    }


	void FixedUpdate()
	{
		if (Body)
		{
            //Processing spring: gravity, stiffness and dampening

            for (int i = 0; i < xpositions.Length; i++)
			{        
				// A point 10 above the base with velocity 0 gets an acceleration of -(0.02 × 10) =
				// -0.2. Its height moves by the old velocity before the velocity is updated.
				float distToBase = ypositions[i] - baseheight;           //Height difference between curr point and base waterline            
				float targetAcceleration = (springconstant * distToBase) + (velocities[i] * damping);         //Acceleration pulls back point forces: (Spring force: opposite to distance to base) + (slowdown force: opposite to velocity)
			

                accelerations[i] = -targetAcceleration;
				ypositions[i] += velocities[i];
				velocities[i] += accelerations[i];
				
				Body.SetPosition(i, new Vector3(xpositions[i], ypositions[i], z));
			}                         
                                                                                      
                                                                                   // + Horizontal softness of the surface: make sure the points above have a similar height to their p
			float[] leftDeltas = new float[xpositions.Length];
			float[] rightDeltas = new float[xpositions.Length];
                                                                                   // Spread: how quickly do waves from points repear from a point to others
			                                                                        
			for (int j = 0; j < 8; j++)
			{
				for (int i = 0; i < xpositions.Length; i++)
				{
					if (i > 0)
					{
						leftDeltas[i] = spread * (ypositions[i] - ypositions[i-1]);
						velocities[i-1] += leftDeltas[i];
					}
					if (i < xpositions.Length - 1)
					{
						rightDeltas[i] = spread * (ypositions[i] - ypositions[i+1]);
						velocities[i + 1] += rightDeltas[i];
					}
					
				}




				for (int i = 0; i < xpositions.Length; i++)
				{		
					if (i > 0){
						ypositions[i - 1] += leftDeltas[i];
					}			
					if (i < xpositions.Length - 1){				
						ypositions[i + 1] += rightDeltas[i];
					}
				}
			}

			UpdateMeshes();

		}
	}



   #endregion
}
