/*
 * Fills a popup with a can's name (shown in two Text fields), description, info and sprite. While
 * the popup is active, a primary mouse button press plays the dismiss sound and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanPopupScript : MonoBehaviour {

	public Text canName;
	public Text canName2;
	public Text canDescription;
	public Text canInfo;
	public Image canImage;
	public AudioSource dissmiss;

	public void SetCanData(string cName, string cDesc, string cInfo, Sprite cImage)
	{
		canImage.sprite = cImage;
		canName.text = cName;
		canName2.text = cName;
		canDescription.text = cDesc;
		canInfo.text = cInfo;
	}

	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			dissmiss.Play();
			this.gameObject.SetActive(false);
		}
	}
}
