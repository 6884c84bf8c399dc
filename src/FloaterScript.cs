/*
 * Shows a floating "+score" label by setting its child Text and firing the FloatScore trigger;
 * FlushFloater destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloaterScript : MonoBehaviour 
{
	public void SetFloaterScore(int floaterScore)
	{
		GetComponentInChildren<Text>().text = "+" + floaterScore.ToString();
		GetComponent<Animator>().SetTrigger("FloatScore");
	}

	public void FlushFloater()
	{
		Destroy(gameObject);
	}
}
