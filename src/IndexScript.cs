/*
 * Companion for each stacked object, either a cube or a wave. It keeps the object's index and
 * height, relays removal and highlight requests to the WaterManager and GamePlayUI objects, and
 * forwards colour, layer and roulette calls to IceCubeScript or StaticWaveScript by objectType.
 * FixedUpdate moves the object from oldWaterPosition to newWaterPosition, as timeForLerp runs from
 * 0 to 1 at waterFallSpeed per second. DestroyWithDelay starts a second timer that destroys the
 * object and shows another one.
 */
using UnityEngine;

public class IndexScript : MonoBehaviour
{
	public enum WaterType
	{
		IceCube,
		Wave
	}
	public WaterType objectType
	{
		get;
		set;
	}

	public int objectStreakCounter
	{
		get;
		set;
	}
	public int index;
	public float objectHeight;

	GameObject otherObject;

	/// <summary>
	/// A value of 1 or more means idle; the Move methods set these timers to 0 to start them.
	/// </summary>
	float timeForLerp = 1.0f;
	float timeForDestroy = 1.0f;
	Vector3 oldWaterPosition;
	public Vector3 newWaterPosition;

	public float waterFallSpeed = 5;
	public void RemoveMe(IceCubeScript.Direction direction)
	{
		GameObject.FindGameObjectWithTag("WaterManager").GetComponent<WaterManager>().CheckObjectsBeforeRemoval(index,objectHeight,direction);
	}
	public void RemoveMeNow()
	{
		GameObject.FindGameObjectWithTag("WaterManager").GetComponent<WaterManager>().RemoveObject(index,objectHeight);
	}
	void Awake()
	{
		oldWaterPosition = newWaterPosition = transform.position;
	}
	public void DestroyWithDelay(GameObject newObject = null)
	{
		otherObject = newObject;
		timeForDestroy = 0;
	}
	void FixedUpdate()
	{
		if(timeForLerp<1)
		{
			// At speed 5 and a fixed step of 0.02, each step adds 0.1, so a move takes ten steps.
			timeForLerp+=waterFallSpeed*Time.fixedDeltaTime;
		}
		// Runs every step, even when idle. Lerp clamps t to 0..1, so an idle object is held at
		// newWaterPosition and any position set elsewhere is overwritten.
		transform.position = Vector3.Lerp(oldWaterPosition, newWaterPosition, timeForLerp);

		if(timeForDestroy<1)
		{
			timeForDestroy += waterFallSpeed*Time.deltaTime;
			if(timeForDestroy>=1)
			{
				Destroy (gameObject);
				// The other object is shown only once this one is destroyed.
				if(otherObject)
				{
					otherObject.GetComponent<IndexScript>().ToggleVisibility(true);
				}
			}
		}
	}
	public void HiglightObject(float highlightTime)
	{
		// Position is the centre, so half the height down places the arrow at the object's bottom
		// edge.
		GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<GamePlayScript> ().SetArrowPosition (transform.position.y - objectHeight / 2.0f);

		if(objectType == WaterType.IceCube)
		{
			StartCoroutine(GetComponent<IceCubeScript>().HighlightObject(highlightTime));
		}
		else
		{
			StartCoroutine(GetComponent<StaticWaveScript>().HighlightObject(highlightTime));
		}
	}
	public void HighlightNext()
	{
		GameObject.FindGameObjectWithTag ("WaterManager").GetComponent<WaterManager> ().HighlightNext ();
	}
	public void HighlightedDestroyed()
	{
		GameObject.FindGameObjectWithTag ("GamePlayUI").GetComponent<GamePlayScript> ().HighlightedDestroyed ();
	}
	public void MoveWaterDown(float height)
	{
		if(timeForLerp>=1)
		{
			oldWaterPosition = newWaterPosition;
		}
		else
		{
			// A move in progress goes on from where the object is now.
			oldWaterPosition = transform.position;
		}
		// The target moves from the previous target, not from the current position, so calls add
		// up: a target y of 3 and two calls with 1 give a target of 1.
		newWaterPosition = new Vector3(newWaterPosition.x, newWaterPosition.y - height,newWaterPosition.z);
		timeForLerp = 0;
	}
	public void MoveWaterDownForGameOver(float height)
	{
		// This slower speed stays for the rest of this object's life.
		waterFallSpeed = 2.0f;
		if(timeForLerp>=1)
		{
			oldWaterPosition = newWaterPosition;
		}
		else
		{
			// A move in progress goes on from where the object is now.
			oldWaterPosition = transform.position;
		}
		newWaterPosition = new Vector3(newWaterPosition.x, newWaterPosition.y - height,newWaterPosition.z);
		timeForLerp = 0;
	}
	public void MoveWaterToHeight(float height)
	{
		if(timeForLerp>=1)
		{
			oldWaterPosition = newWaterPosition;
		}
		else
		{
			// A move in progress goes on from where the object is now.
			oldWaterPosition = transform.position;
		}
		// Sets an absolute target y, offset by the object's own height, rather than a relative
		// drop.
		newWaterPosition = new Vector3(newWaterPosition.x, height+objectHeight,newWaterPosition.z);
		timeForLerp = 0;
	}
	public float GetYPosition()
	{
        // Returns the target, not the current, possibly mid-move, position.
        return newWaterPosition.y;
	}
	public void ToggleVisibility(bool visible)
	{
		foreach (Renderer render in GetComponentsInChildren<Renderer>())
		{
			render.enabled = visible;
		}
	}
	public void ResetLayer()
	{
		if(objectType==WaterType.IceCube)
			GetComponent<IceCubeScript>().ResetLayer();
		else
			GetComponent<StaticWaveScript>().ResetLayer();
	}
	public void MoveUpLayerBy(int toMoveUp)
	{
		if(objectType==WaterType.IceCube)
			GetComponent<IceCubeScript>().MoveUpLayerBy(toMoveUp);
		else
			GetComponent<StaticWaveScript>().MoveUpLayerBy(toMoveUp);
	}
	public void SelfDestruct()
	{
		Destroy (gameObject);
	}
	public Color GetColor()
	{
		if(objectType==WaterType.IceCube)
			return GetComponent<IceCubeScript>().materialColor;
		else
			return GetComponent<StaticWaveScript>().materialColor;
	}
	public void HighlightObjectColor()
	{
		if(objectType==WaterType.IceCube)
			GetComponent<IceCubeScript>().HighlightObjectColor();
		else
			GetComponent<StaticWaveScript>().HighlightObjectColor();
	}
	public void CancelHighlightObjectColor()
	{
		if(objectType==WaterType.IceCube)
			GetComponent<IceCubeScript>().CancelHighlightObjectColor();
		else
			GetComponent<StaticWaveScript>().CancelHighlightObjectColor();
	}
	public void RemoveForRoulette()
	{
		if(objectType==WaterType.IceCube)
			GetComponent<IceCubeScript>().RemoveForRoulette();
		else
			GetComponent<StaticWaveScript>().RemoveForRoulette();
	}
}
