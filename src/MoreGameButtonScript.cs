/*
 * Opens the developer's store page only when the network is reachable, first setting the
 * OutFromAppForActions flag under its own key string.
 */
using UnityEngine;

public class MoreGameButtonScript : MonoBehaviour 
{
		public MoreGameButtonScript ()
		{
    }
    
    public void ButtonClicked()
    {
        if(ReachabilityChecker.IsReachable())
        {
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
            Application.OpenURL("http://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
        }
    }
    
}
