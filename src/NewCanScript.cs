/*
 * Counts pending NewCan animations: each AddAnimationToConter call allows one later FireAnimation
 * trigger, and FireAnimation does nothing at zero.
 */
using UnityEngine;

public class NewCanScript : MonoBehaviour
{
    int animFireCounter = 0;

    public void AddAnimationToConter()
    {
        animFireCounter++;
    }

    public void FireAnimation()
    {
        if (animFireCounter > 0)
        {
            animFireCounter--;
            GetComponent<Animator>().SetTrigger("NewCan");
        }

    }

    public void PlayAudio()
    {
        GetComponent<AudioSource>().Play();
    }
}
