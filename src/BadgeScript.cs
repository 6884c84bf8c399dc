/*
 * Shows the badge variant for a multiplier and plays its animation; the animation's end reports
 * back to the GamePlayUI object's GamePlayScript.
 */
using UnityEngine;

public class BadgeScript : MonoBehaviour
{
    public void StartMultiplierAnimation(int multiplier)
    {
        // GetComponentsInChildren also returns this object's own Renderer, so everything is hidden
        // first, and only the child named after the multiplier, such as "3", is turned back on.
        var childArray = this.transform.GetComponentsInChildren<Renderer>();

        //Deactivate all
        foreach (var item in childArray)
        {
            item.enabled = false;
        }

        //Activate relevant multiplier
        this.transform.FindChild(multiplier.ToString()).GetComponent<Renderer>().enabled = true;

        GetComponent<Animator>().SetTrigger("Badge");
    }

    public void MultiplerAnimationFinish()
    {
        GameObject.FindGameObjectWithTag("GamePlayUI").GetComponent<GamePlayScript>().MultiplierAnimationFinish();
    }
}
