/*
 * Manages one wave object: it colours all its child renderers, shifts their sorting order while
 * tracking the total shift so it can be undone, resizes named child parts, and runs highlight
 * sequences. HighlightObject is a coroutine: with a positive time it restores the colour and tells
 * IndexScript to highlight the next item, otherwise it asks WaterManager to highlight this colour
 * and after 1.5 seconds cancels and cleans that colour. SetColor should run before any highlight,
 * since highlightedColor is only assigned there. RemoveForRoulette awards the wave's score, spawns
 * a score floater, notifies IndexScript and destroys the object.
 */
using System.Collections;
using UnityEngine;

public class StaticWaveScript : MonoBehaviour {
	public Color materialColor;
	private Color highlightedColor;
	/// <summary>
	/// Sum of every offset added by MoveUpLayer and MoveUpLayerBy, so ResetLayer can subtract
	/// exactly that much; e.g. MoveUpLayer twice then MoveUpLayerBy(3) gives 5, and ResetLayer
	/// lowers each renderer by 5.
	/// </summary>
	private int layersMovedUp;
	public GameObject floater;
	public int scoreForWave = 50;
	
	private void Awake (){
		// Replaces any inspector value with the one in the GamePlayData game parameters, so the
		// public default of 50 only holds until Awake runs.
		scoreForWave = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().gameParams.scoreForWave;
	}
	
	public void SetColor (Color color, Color highlight){
		materialColor = color;
		highlightedColor = highlight;
		
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.material.color = materialColor;
	}
	
	public Color GetColor (){
		return materialColor;
	}
	
	public void MoveUpLayer (){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.sortingOrder = child.sortingOrder + 1;
		
		layersMovedUp = layersMovedUp + 1;
	}

	public void ResetLayer (){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.sortingOrder = child.sortingOrder - layersMovedUp;
		
		layersMovedUp = 0;
	}
	
	public void MoveUpLayerBy (int toMoveUp){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.sortingOrder = child.sortingOrder + toMoveUp;
		
		layersMovedUp = layersMovedUp + toMoveUp;
	}
	
	public void SetSize (float width, float height, int waveScale){
		// Puts the bottom wave height units below this object and then 2 units up; e.g. y = 10 and
		// height = 6 gives y = 6.
		transform.FindChild ("BottomWaveAnim").position = new Vector3 (transform.position.x, transform.position.y - height + 2.0f, transform.position.z);
		// The negative y scale mirrors the top WaveAnim's 0.5, flipping the bottom wave
		// vertically.
		transform.FindChild ("BottomWaveAnim").localScale = new Vector3 (waveScale, -0.5f, 1f);
		
		transform.FindChild ("WaveAnim").localScale = new Vector3 (waveScale, 0.5f, 1f);
		
		transform.FindChild ("WaveCube").localScale = new Vector3 (width, height, 1f);
	}
	
	private void GetScoreForWave(){
		GameObject.FindGameObjectWithTag("GamePlayUI").GetComponent<GamePlayScript>().SetScore(scoreForWave,1);
		
		// The floater appears at the wave's position and shows the same score just added.
		GameObject floaterInstance = Instantiate (floater, transform.position, Quaternion.Euler (Vector3.zero));
		floaterInstance.GetComponent<FloaterScript>().SetFloaterScore(scoreForWave);
	}

	public IEnumerator HighlightObject (float highlightTime){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.material.color = highlightedColor;
		
		// A positive time gives a timed highlight that hands on to the next item; zero or less
		// starts the WaterManager colour highlight instead.
		if (highlightTime > 0.0f){
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (highlightTime));
			
			StopHighlightObject();

		}else{
			StartCoroutine (GameObject.FindGameObjectWithTag ("WaterManager").GetComponent<WaterManager> ().HighlightThisColor (materialColor));
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (1.5f));
			
			CancelHighlight();

		}
	}
	
	public void HighlightObjectColor (){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.material.color = highlightedColor;
		
	}
	
	public void CancelHighlightObjectColor (){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.material.color = materialColor;
	}
	
	/// <summary>
	/// Restores the colour and advances the highlight sequence, unlike CancelHighlight, which
	/// reports the highlight destroyed and clears this colour at WaterManager.
	/// </summary>
	public void StopHighlightObject (){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.material.color = materialColor;
		
		GetComponent<IndexScript> ().HighlightNext();
	}
	
	public void CancelHighlight (){
		foreach (Renderer child in transform.GetComponentsInChildren<Renderer> ())
			child.material.color = materialColor;

		GetComponent<IndexScript> ().HighlightedDestroyed();
		GameObject.FindGameObjectWithTag ("WaterManager").GetComponent<WaterManager> ().CleanColor (materialColor);
	}
	
	public void RemoveForRoulette (){
		// Score and floater come first, while this object and its position still exist; Destroy
		// follows.
		GetScoreForWave();
		GetComponent<IndexScript> ().RemoveMeNow();
        Destroy(gameObject);
	}
}
