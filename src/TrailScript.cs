/*
 * Draws one trail object per touching finger, keyed by finger id, while Time.timeScale is above
 * zero. Trails start in the last colour passed to ChangeTrailColors, follow their finger's Began
 * position, and on Ended are set to autodestruct and dropped from the dictionary. When timeScale
 * is zero, every object tagged FingerTrailObject is destroyed and the dictionary cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrailScript : MonoBehaviour {
    public GameObject trail;

    private Color lastColor;

    private System.Collections.Generic.Dictionary<int, GameObject> trailDictionary;

    private void Awake (){
		trailDictionary = new System.Collections.Generic.Dictionary<int, GameObject>();
		
		lastColor = Color.white;
    }

    /// <summary>
    /// Recolours only the trail for this finger id if one exists, but always stores the colour so
    /// trails started later use it.
    /// </summary>
    public void ChangeTrailColors (Color color, int index){
	    GameObject trailObject;
	    
		if (trailDictionary.TryGetValue (index, out trailObject)){
	    	trailObject.GetComponent<TrailRenderer>().material.SetColor("_EmisColor", color);
		}
		
		lastColor = color;
    }

    private void Update() {
		// Zero timeScale counts as paused; the cleanup removes all tagged trail objects, not only
		// those in the dictionary.
		if (trailDictionary.Count > 0 && Time.timeScale == 0.0f){
			GameObject[] fingerTrails = GameObject.FindGameObjectsWithTag("FingerTrailObject");

			foreach (GameObject fingerTrail in fingerTrails)
				Destroy (fingerTrail);
			
			trailDictionary.Clear();
		}

        if (Time.timeScale > 0.0f && Input.touchCount > 0){
	         foreach (Touch touch in Input.touches) {
	            // Fixed z of -500 keeps every trail at the same depth regardless of the camera
	            // conversion.
	            Vector3 touchWorldPos = new Vector3 (Camera.main.ScreenToWorldPoint (touch.position).x, Camera.main.ScreenToWorldPoint (touch.position).y, -500);
				GameObject trailObject;
				
				if (touch.phase == TouchPhase.Began) {
					// An existing entry for this finger id is reused and only moved, so a finger
					// never gets two trails.
					if (!trailDictionary.TryGetValue (touch.fingerId, out trailObject)){
		            	trailObject = Instantiate (trail, touchWorldPos, Quaternion.Euler (Vector3.zero));
	                    trailObject.GetComponent<TrailRenderer>().material.SetColor("_EmisColor", lastColor);
	                    trailObject.GetComponent<TrailRenderer>().sortingLayerName = "Trail";
                        trailObject.GetComponent<TrailRenderer>().sortingOrder = 0;
	                    trailDictionary.Add (touch.fingerId, trailObject);
					}
					
					trailObject.transform.position = touchWorldPos;
				}
                
                if (touch.phase == TouchPhase.Ended) {
					if (trailDictionary.TryGetValue (touch.fingerId, out trailObject)){
						trailObject.GetComponent<TrailRenderer>().autodestruct = true;
						trailDictionary.Remove(touch.fingerId);
					}
				}
	        }
        }
    }
}
