/*
 * Turns app lifecycle notifications, delivered as calls to this component's methods with a string
 * message, into static C# events that any script can subscribe to without a reference to the
 * component. Each handler logs, then raises its event only when it has subscribers.
 */
using System;
using UnityEngine;

public class EventListener : MonoBehaviour
{
	public static event Action ApplicationDidBecomeActiveAfterBackgroundEvent;       
	public static event Action ApplicationDidEnterBackgroundEvent;            
	public static event Action ApplicationWillResignActiveEvent;            
	public static event Action ApplicationDidBecomeActiveEvent;

	void Awake()
	{
		EventListenerInit.InitEventListener();
	}

	public void ApplicationDidBecomeActive(string message)
	{
		// Only this exact message selects the after-background event; any other message, including
		// an empty one, raises the plain became-active event.
		if(message.Equals("didBecomeActiveFromBackground"))
		{
			Debug.LogError("ApplicationDidBecomeActiveAfterBackgroundEvent Fired");
			if(ApplicationDidBecomeActiveAfterBackgroundEvent != null)
			{
				ApplicationDidBecomeActiveAfterBackgroundEvent();
			}
		}       
		else
		{
			Debug.LogError("ApplicationDidBecomeActiveEvent Fired");
			if(ApplicationDidBecomeActiveEvent != null)
			{
				ApplicationDidBecomeActiveEvent();
			}
		}  
	}

	public void ApplicationDidEnterBackground(string message)
	{
		Debug.LogError("ApplicationDidEnterBackgroundEvent Fired");
		if(ApplicationDidEnterBackgroundEvent != null)
		{
			ApplicationDidEnterBackgroundEvent();
		}            
	}

	public void ApplicationWillResignActive(string message)
	{
		Debug.LogError("ApplicationWillResignActiveEvent Fired");
		if(ApplicationWillResignActiveEvent != null)
		{
			ApplicationWillResignActiveEvent();
		}   
	}
}
