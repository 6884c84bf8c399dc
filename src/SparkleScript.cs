/*
 * Twinkles forever: after a random 0.5 to 2 second wait it scales to 1 over 0.2 s, then to 0 over
 * 0.3 s, and schedules the next twinkle.
 */
using DG.Tweening;

using UnityEngine;

public class SparkleScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        var random = Random.Range(0.5f, 2);
        Invoke("Sparkle", random);
    }

    void Sparkle()
    {
        var random = Random.Range(0.5f, 2);
        transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).OnComplete(() => transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f));
        Invoke("Sparkle", random);
    }
}
