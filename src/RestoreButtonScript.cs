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
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "Selmeto");
            GameObject.FindGameObjectWithTag( "OpenIABManager").GetComponent<OpenIABManager>().PurchaseRemoveAdds();
        
            if(RestoreButtonScript.ButtonClickedEvent != null)
            {
                RestoreButtonScript.ButtonClickedEvent();
            }
        }   
    }
    
}
