/*
 * On Awake, stretches the footer horizontally to span the screen width and places it at the bottom
 * edge of the view.
 */
using UnityEngine;

public class FooterScript : MonoBehaviour {

	Vector3 winSize;
	public Vector3 objectSize;
	
	void Awake () 
	{
		this.winSize = Camera.main.ScreenToWorldPoint(new Vector3 (Screen.width, Screen.height, 0));
		this.objectSize = GetComponent<Renderer>().bounds.size;

		// This scale makes the object width equal twice winSize.x. With winSize.x = 5 and a width
		// of 2, the scale is 5.
		float scale = (this.winSize.x * 2) / this.objectSize.x;
		this.transform.position = new Vector3(0, -winSize.y, 0);
		this.transform.localScale = new Vector3(scale, 1 , 1);
	}
}
