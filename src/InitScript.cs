/*
 * Caps the frame rate at 60 and creates one persistent copy of each listed prefab, unless an
 * object with its name already exists.
 */
using UnityEngine;

public class InitScript : MonoBehaviour {
	public GameObject[] initObjects;
	// Use this for initialization
	void Awake () {
		Application.targetFrameRate = 60;

		foreach (GameObject initO in initObjects) {

						GameObject persistObj = GameObject.Find (initO.name);

						if (persistObj == null) {
								GameObject obj = Instantiate (initO);
								// Keeps the prefab's name so later Find calls see this copy and
								// make no duplicate.
								obj.name = initO.name;
								DontDestroyOnLoad (obj);
						}
				}
	
	}
}
