using UnityEngine;

public class WaterDetector : MonoBehaviour {
	
	void OnTriggerEnter2D(Collider2D Hit)
	{
		if (Hit.GetComponent<Rigidbody2D> () != null && Hit.GetComponent<DropScript>() != null)
		{
			// Only drops that were not touched cause a splash and cancel the extra dry. DropFell
			// runs for every drop.
			if (!Hit.GetComponent<DropScript>().WasTouched())
            {

                    GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>().CancelExtraDry();
                
			    // The splash impulse is the vertical velocity times mass / 30. For example, -15 *
			    // 2 / 30 = -1, which pushes the surface down.
			    transform.parent.GetComponent<Water>().Splash(transform.position.x, Hit.GetComponent<Rigidbody2D>().velocity.y * Hit.GetComponent<Rigidbody2D>().mass / 30f, Hit.GetComponent<Renderer>().material.color, Hit.transform.position.x);
			}
			
			Hit.GetComponent<DropScript>().DropFell();
		}
	}



}
