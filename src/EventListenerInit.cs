/*
 * Supplies the static hook that EventListener calls from Awake; its body is empty.
 */
using UnityEngine;

public class EventListenerInit : MonoBehaviour 
{
    public static void InitEventListener()
    {
    }
		
}
