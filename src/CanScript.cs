/*
 * Plays a shake animation when a left click lands on this object's 2D collider, then tells the
 * tagged fridge object to open the page numbered by this object's name.
 */
using UnityEngine;

public class CanScript : MonoBehaviour
{
	private Collider2D myCollider2D;

	void Start()
	{
		myCollider2D = GetComponent<Collider2D>();
	}

	void Update()
	{
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 pointPos = new Vector2(mousePos.x, mousePos.y);

            if (myCollider2D == Physics2D.OverlapPoint(pointPos))
            {
                GetComponent<Animator>().SetTrigger("ShakeOff");

                // The object's name must parse as an integer, and it is shifted to zero-based, so
                // a can named "3" opens page index 2.
                GameObject.FindGameObjectWithTag("CanFridge").GetComponent<FridgeScript>().OpenCanPage(
                    int.Parse(transform.name) - 1
                );
            }
        }  
    }
}
