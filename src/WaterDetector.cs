using UnityEngine;

public class WaterDetector : MonoBehaviour {
	
	/// <summary>
	/// Reacts only to objects that carry both a Rigidbody2D and a DropScript.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.GetComponent<Rigidbody2D> () != null && other.GetComponent<DropScript>() != null)
		{
			if (!other.GetComponent<DropScript>().WasTouched())
            {

                    GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>().CancelExtraDry();
                
			    // Splash strength is the vertical velocity × mass / 30. A falling drop has a
			    // negative velocity, so it pushes the surface down; for example, -15 × 1 / 30 =
			    // -0.5.
			    transform.parent.GetComponent<Water>().Splash(transform.position.x, other.GetComponent<Rigidbody2D>().velocity.y * other.GetComponent<Rigidbody2D>().mass / 30f, other.GetComponent<Renderer>().material.color, other.transform.position.x);
			}
			
			// Runs whether or not the drop was touched.
			other.GetComponent<DropScript>().DropFell();
		}
	}



}
