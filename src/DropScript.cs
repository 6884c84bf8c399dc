/*
 * Controls one falling drop. Awake reads the fall speed and score from GamePlayData, and Start
 * plays the drop animation and spawn sound. gravityScale is set to the fall speed only in
 * SetTouchable, which also allows taps. A tap on the drop's collider while not paused scores the
 * drop, spawns a floater, recolours that finger's trail, hides and freezes the drop, plays its
 * particles and destroys it 1.5 seconds later. DropFell instead hands the drop to the Water
 * manager.
 */
using UnityEngine;

public class DropScript : MonoBehaviour 
{
	public float dropFallSpeed = 100f;
	public int scoreForDrop = 3;
	public float dropSpeed = 10f; //Netiesiogiai read only
	private float dropHeight;
	private bool touched;
	private Vector3 winSize;
	private Collider2D myCollider2D;
	private bool touchable;
	private bool paused;
	public GameObject floater;
	private AudioSource tap;
	private AudioSource spawn;
	private bool dropFell;

	#region ExternalCalls
	/// <summary>
	/// Returns dropFell, which becomes true after either a tap or DropFell.
	/// </summary>
	public bool WasTouched()
	{
		return dropFell;
	}
	#endregion

	void Awake()
	{
		tap = GameObject.FindGameObjectWithTag("DropTapSound").GetComponent<AudioSource>();
		spawn = GameObject.FindGameObjectWithTag("DropSpawnSound").GetComponent<AudioSource>();

		GamePlayData.InGameParametes inGameParams = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().gameParams;
		this.dropFallSpeed = inGameParams.dropFallSpeed;
		this.scoreForDrop = inGameParams.scoreForDrop;
	}

	void OnEnable()
	{
		// Handlers are added on enable and removed on disable, so disabled or destroyed drops stay
		// off the static pause events.
		PauseScreenScript.GamePausedEvent += StopTouch;
		PauseScreenScript.GameUnPausedEvent += ResumeTouch;
	}
	
	void OnDisable()
	{
		PauseScreenScript.GamePausedEvent -= StopTouch;
		PauseScreenScript.GameUnPausedEvent -= ResumeTouch;
	}
	
	public void StopTouch()
	{
		paused = true;
	}
	
	public void ResumeTouch()
	{
		paused = false;
	}

	public void SetTouchable()
	{
		this.touchable = true;
		GetComponent<Rigidbody2D>().gravityScale = this.dropFallSpeed;
	}

	// Use this for initialization
	void Start () 
	{
		this.myCollider2D = this.transform.gameObject.GetComponent<BoxCollider2D>();
		this.winSize = Camera.main.ScreenToWorldPoint(new Vector3 (Screen.width, Screen.height, 0));
		dropHeight = this.transform.gameObject.GetComponent<Renderer>().bounds.size.y;
		this.transform.gameObject.GetComponent<Animator>().SetTrigger("Drop");
		spawn.Play();
	}

	public void DropFell()
	{
		// The guard sends the Water report only once. A drop already tapped skips the report,
		// because tapping also sets dropFell.
		if(!dropFell)
		{
			dropFell = true;
			Invoke("HideDrop", 0.03f);
			UnityEngine.GameObject.FindWithTag("WaterManager").GetComponent<Water>().DropCollected(this.gameObject);
		}
	}

	private void HideDrop()
	{
		this.GetComponent<Renderer>().enabled = false;
		this.transform.GetChild(0).gameObject.SetActive(false);
	}

	private void GetScoreForDrop()
	{
		GameObject.FindGameObjectWithTag("GamePlayUI").GetComponent<GamePlayScript>().SetScore(this.scoreForDrop, 1);

		GameObject newFloater = Instantiate(this.floater, this.transform.position, Quaternion.Euler(Vector3.zero));
		newFloater.GetComponent<FloaterScript>().SetFloaterScore(this.scoreForDrop);

		this.tap.Play();
	}

	#region Update()
	// Update is called once per frame
	void Update () 
	{
		// Destroys the drop once its position is more than its own height below the bottom edge.
		if(this.transform.position.y + this.dropHeight < -this.winSize.y)
		{
			Destroy(this.gameObject);
		}

		if(Input.touchCount > 0 && touchable && !paused)
		{
			foreach(Touch touch in Input.touches)
			{
				// Both Began and Stationary are accepted, so a finger resting where a drop arrives
				// also catches it.
				if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary)
				{
					//Pagaunam collider su tapinimo vieta
					Vector3 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
					Vector2 touchPoint = new Vector2(touchPosition.x, touchPosition.y);
					//Jei sutampa collideriai
					if(this.touchable && this.myCollider2D == Physics2D.OverlapPoint(touchPoint))
					{
						this.dropFell = true;
						this.GetScoreForDrop();
						// Clearing touchable stops later touches from scoring the same drop again.
						this.touchable = false;
						GameObject.FindGameObjectWithTag("GamePlayScripts").GetComponent<TrailScript>().ChangeTrailColors(this.GetComponent<Renderer>().material.color, touch.fingerId);
						this.GetComponent<ParticleSystem>().startColor = this.GetComponent<Renderer>().material.color;
						this.GetComponent<Renderer>().enabled = false;
						this.transform.GetChild(0).gameObject.SetActive(false);
						// Zero gravity and velocity hold the particles in place until KillDrop
						// runs.
						this.GetComponent<Rigidbody2D>().gravityScale = 0;
						this.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
						this.GetComponent<ParticleSystem>().Play();
						Invoke("KillDrop", 1.5f);
					}
				}
			}
		}
	}
	#endregion

	private void KillDrop()
	{
		Destroy(this.gameObject);
	}
}
