/*
 * Endlessly grows to 1.1 scale over half a second and shrinks back, using yoyo loops.
 */
using DG.Tweening;

using UnityEngine;

public class PulseScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }
}
