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
    /// Recolours only an existing trail for this index, but always stores the colour so later
    /// trails start with it.
    /// </summary>
    public void ChangeTrailColors (Color color, int index){
	    GameObject trail_gm;
	    
		if (trailDictionary.TryGetValue (index, out trail_gm)){
	    	trail_gm.GetComponent<TrailRenderer>().material.SetColor("_EmisColor", color);
		}
		
		lastColor = color;
    }

    private void Update() {
		// While paused, every finger trail is destroyed and the map cleared, so touches resumed
		// after the pause start new trails.
		if (trailDictionary.Count > 0 && Time.timeScale == 0.0f){
			GameObject[] currDots = GameObject.FindGameObjectsWithTag("FingerTrailObject");

			foreach (GameObject curd in currDots)
				Destroy (curd);
			
			trailDictionary.Clear();
		}

        if (Time.timeScale > 0.0f && Input.touchCount > 0){
	         foreach (Touch touch in Input.touches) {
	            // A fixed z of -500 places trails in front of the waves along the camera axis.
	            Vector3 sTap = new Vector3 (Camera.main.ScreenToWorldPoint (touch.position).x, Camera.main.ScreenToWorldPoint (touch.position).y, -500);
				GameObject trail_gm;
				
				if (touch.phase == TouchPhase.Began) {
					// A finger already mapped reuses its trail and is only moved.
					if (!trailDictionary.TryGetValue (touch.fingerId, out trail_gm)){
		            	trail_gm = Instantiate (trail, sTap, Quaternion.Euler (Vector3.zero)) as GameObject;
	                    trail_gm.GetComponent<TrailRenderer>().material.SetColor("_EmisColor", lastColor);
	                    trail_gm.GetComponent<TrailRenderer>().sortingLayerName = "Trail";
                        trail_gm.GetComponent<TrailRenderer>().sortingOrder = 0;
	                    trailDictionary.Add (touch.fingerId, trail_gm);
					}
					
					trail_gm.transform.position = sTap;
				}
                
                if (touch.phase == TouchPhase.Ended) {
					if (trailDictionary.TryGetValue (touch.fingerId, out trail_gm)){
						// Letting the trail destroy itself allows its tail to fade out, and
						// dropping the entry frees the finger id for a new trail.
						trail_gm.GetComponent<TrailRenderer>().autodestruct = true;
						trailDictionary.Remove(touch.fingerId);
					}
				}
	        }
        }
    }
}
