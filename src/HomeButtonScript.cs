using UnityEngine;

/**
 * @file HomeButtonScript.cs
 */

/** 
 * @class HomeButtonScript
 * @brief This class is executed when the home button is clicked
 */
public class HomeButtonScript : MonoBehaviour {

	public GameObject Menu; /**< Gameobject which contains the menu */

	/*!
	 * \brief  Return to the home screen
	 * 
	 * Triggers the 'HomePressed' animation on the menu
	 * 
	 * \return Void
	 */
	public void ButtonClicked(){

		// This trigger name has to match a trigger in the menu's Animator.
		Menu.GetComponent<Animator> ().SetTrigger ("HomePressed");

	}

}
