/*
 * Keeps this object alive across scene loads.
 */
using UnityEngine;
using QUADETRA.QUADETRACockpit;

public class DontDestroyScript : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
