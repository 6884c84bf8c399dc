/*
 * Drives one swipeable cube: it tints its "IceCubeContent" child for highlights, shifts the
 * sorting order of its renderers and label canvas, scales itself to a requested size, and reads
 * touches to detect horizontal swipes. A swipe, or RemoveForRoulette, goes through DestroyCube to
 * the sibling IndexScript, which asks the WaterManager-tagged object to check the removal.
 * DestroyMe then plays the removal animation and asks for removal at once. Touches are ignored
 * until HideWater sets touchable, and the static pause events switch input off and on through the
 * paused flag.
 */
using UnityEngine;
using System.Collections;

public class IceCubeScript : MonoBehaviour
{
	bool needToDestroyWave = false;
	GameObject objectToDestroy;
	bool touchable = false;
	bool touched = false;
	Collider2D myCollider2D;
	Vector2 touchPos;
	Vector3 winSize;
	public Color materialColor;
	Color highlightedColor;
	bool paused = false;
	bool needToHide = true;
	/// <summary>
	/// Net sorting-order shift applied so far, so ResetLayer can undo every raise in one step.
	/// </summary>
	int layersMovedUp = 0;

	/// <summary>
	/// -1 means no finger is tracked; otherwise only the finger whose touch began on this cube can
	/// swipe it.
	/// </summary>
	int trackedFingerId = -1;

	public enum Direction
	{
		Left,
		Right
	}

	void OnEnable()
	{
		PauseScreenScript.GamePausedEvent += StopTouch;
		PauseScreenScript.GameUnPausedEvent += ResumeTouch;
	}
	void OnDisable()
	{
		PauseScreenScript.GamePausedEvent -= StopTouch;
		PauseScreenScript.GameUnPausedEvent -= ResumeTouch;
	}
	/// <summary>
	/// A positive time restores the colour after that wait and hands the highlight on through
	/// IndexScript.HighlightNext. Zero or less also asks WaterManager to highlight this colour,
	/// waits 1.5 seconds and then cancels, which leaves the cube untouchable.
	/// </summary>
	public IEnumerator HighlightObject(float highlightTime)
	{
		transform.FindChild("IceCubeContent").GetComponent<Renderer>().material.color = highlightedColor;

		
		if (highlightTime > 0)
		{
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(highlightTime));
			
			StopHighlightObject();
		}
		else
		{
			StartCoroutine (GameObject.FindGameObjectWithTag ("WaterManager").GetComponent<WaterManager> ().HighlightThisColor(materialColor));
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));

			CancelHighlight();
		}
	}
	public void StopHighlightObject()
	{
		transform.FindChild("IceCubeContent").GetComponent<Renderer>().material.color = materialColor;
		GetComponent<IndexScript>().HighlightNext();
	}
	public void CancelHighlight()
	{
		transform.FindChild("IceCubeContent").GetComponent<Renderer>().material.color = materialColor;

		
		touchable = false;
		GetComponent<IndexScript> ().HighlightedDestroyed ();
		GameObject.FindGameObjectWithTag ("WaterManager").GetComponent<WaterManager> ().CleanColor (materialColor);
	}
	public void HighlightObjectColor()
	{
		transform.FindChild("IceCubeContent").GetComponent<Renderer>().material.color = highlightedColor;
	}
	public void CancelHighlightObjectColor()
	{
		transform.FindChild("IceCubeContent").GetComponent<Renderer>().material.color = materialColor;
	}
	public void RemoveForRoulette()
	{
		touchable = false;
		DestroyCube (Direction.Right);
	}
	public void StopTouch()
	{
		paused = true;
	}
	public void ResumeTouch()
	{
		paused = false;
	}
	void Start ()
	{
		// Top-right screen corner in world units.
		winSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		myCollider2D = transform.gameObject.GetComponent<BoxCollider2D>();
	}
	public void SetColor(Color color, Color highlight)
	{
		materialColor = color;
		highlightedColor = highlight;
		transform.FindChild("IceCubeContent").GetComponent<Renderer>().material.color = color;
	}
	public void MoveUpLayer()
	{
		// Raises every child renderer and the label canvas by one and counts the step for
		// ResetLayer.
		foreach (Renderer renderer in transform.GetComponentsInChildren<Renderer>())
		{
			renderer.sortingOrder+=1;
		}
		transform.FindChild("LabelCanvas").GetComponent<Canvas>().sortingOrder += 1;

		layersMovedUp++;
	}
	public void ResetLayer()
	{
		foreach (Renderer renderer in transform.GetComponentsInChildren<Renderer>())
		{
			renderer.sortingOrder-=layersMovedUp;
		}
		transform.FindChild("LabelCanvas").GetComponent<Canvas>().sortingOrder -= layersMovedUp;

		layersMovedUp = 0;
	}
	public void MoveUpLayerBy(int toMoveUp)
	{
		foreach (Renderer renderer in transform.GetComponentsInChildren<Renderer>())
		{
			renderer.sortingOrder+=toMoveUp;
		}
		transform.FindChild("LabelCanvas").GetComponent<Canvas>().sortingOrder += toMoveUp;

		layersMovedUp+=toMoveUp;
	}
	public void SetSize(float width,float height)
	{
		// Bounds are in world space, so they already include the cube's current scale.
		var spriteSize = transform.FindChild("IceCubeFront").GetComponent<Renderer>().bounds.size;

		float modifierX = width / spriteSize.x;
		float modifierY = height / spriteSize.y;

		transform.localScale = new Vector3(modifierX, modifierY, 1.0f);

        Transform swipeLabel = transform.FindChild("LabelCanvas/SwipeLabel");
        // Counters the parent's uneven scale on the label: with modifierX 2 and modifierY 0.5, the
        // label x scale is 1/(2/0.5) = 0.25, so its net x scale 2*0.25 = 0.5 matches the net y
        // scale of 0.5.
        if ( modifierY <= 1 )
            swipeLabel.localScale = new Vector3(1.0f / (modifierX/modifierY), 1, 1);
        else
            swipeLabel.localScale = new Vector3(1, 1.0f / (modifierY/modifierX), 1);
	}
	/// <summary>
	/// Only records the wave and the hide flag; the work happens at the next HideWater.
	/// </summary>
	public void NeedToDestoryWave(GameObject wave, bool hide)
	{
		needToDestroyWave = true;
		objectToDestroy = wave;
		needToHide = hide;
	}
	/// <summary>
	/// With a pending wave, it destroys it and hides the water only if hiding was asked for and the
	/// drop streak counter is zero. With none pending, it hides the water when that counter is
	/// zero. Either way the cube becomes touchable.
	/// </summary>
	public void HideWater()
	{
		if(needToDestroyWave)
		{
			Destroy (objectToDestroy);
			needToDestroyWave = false;

			if(needToHide)
				if(GameObject.FindGameObjectWithTag("WaterManager").GetComponent<Water>().dropStreakCounter>0)
					needToHide=false;
				
			GameObject.FindGameObjectWithTag("WaterManager").GetComponent<Water>().ToggleWaterVisibility(!needToHide);
		}
		else if(GameObject.FindGameObjectWithTag("WaterManager").GetComponent<Water>().dropStreakCounter==0)
			GameObject.FindGameObjectWithTag("WaterManager").GetComponent<Water>().ToggleWaterVisibility(false);
		touchable = true;
	}
	/// <summary>
	/// Does not destroy anything itself; WaterManager decides through IndexScript.RemoveMe.
	/// </summary>
	void DestroyCube(Direction direction)
	{
		touchable = false;
		GetComponent<IndexScript>().RemoveMe(direction);
	}
	public void DestroyMe(Direction direction)
	{
		touchable = false;
		if(direction==Direction.Left)
			GetComponent<Animator>().SetTrigger("RemoveLeft");
		else
			GetComponent<Animator>().SetTrigger("RemoveRight");
		GetComponent<IndexScript>().RemoveMeNow();
	}
	public void RemoveCube()
	{
		Destroy (gameObject);
	}
	void Update()
	{
		if (Input.touchCount > 0 && touchable && !paused)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					Vector3 position = Camera.main.ScreenToWorldPoint(touch.position);
					Vector2 beganPos = new Vector2(position.x, position.y);
					// OverlapPoint returns a collider at the point, so tracking starts only when
					// that collider is this cube's.
					if (myCollider2D == Physics2D.OverlapPoint(beganPos) && !touched)
					{
						trackedFingerId = touch.fingerId;
						touchPos = beganPos;
					}
					else if (trackedFingerId == touch.fingerId)
					{
						// A new touch with the tracked finger id that starts off the cube drops
						// the tracking.
						trackedFingerId = -1;
					}
				}

				if (touch.phase == TouchPhase.Moved && trackedFingerId == touch.fingerId)
				{
					Vector3 position = Camera.main.ScreenToWorldPoint(touch.position);

					Vector2 endTouchPos = new Vector2(position.x, position.y);

					// The sign of the x change picks the direction. Equal x does nothing and waits
					// for the next move event. Clearing touchable stops further swipes on this
					// cube.
					if (touchPos.x < endTouchPos.x)
					{
						touched = false;
						touchable = false;
						DestroyCube(Direction.Right);
					}
					else if (touchPos.x > endTouchPos.x)
					{
						touched = false;
						touchable = false;
						DestroyCube(Direction.Left);
					}
				}
			}
		}
	}
}
