/*
 * When the button is pressed and the network is reachable, sets OutFromAppForActions, starts the
 * remove-ads purchase through the object tagged OpenIABManager and raises ButtonClickedEvent;
 * presses while unreachable do nothing.
 */
using UnityEngine;
using System;

public class RestoreButtonScript : MonoBehaviour 
{	
    public static event Action ButtonClickedEvent;    
		public RestoreButtonScript ()
		{
    }

    public void ButtonClicked()
    {
        if(ReachabilityChecker.IsReachable())
        {
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
            GameObject.FindGameObjectWithTag( "OpenIABManager").GetComponent<OpenIABManager>().PurchaseRemoveAdds();
        
            if(RestoreButtonScript.ButtonClickedEvent != null)
            {
                RestoreButtonScript.ButtonClickedEvent();
            }
        }   
    }
    
}
