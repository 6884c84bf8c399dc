using UnityEngine;

/// <summary>
/// MmediaAdListener allows you to receive banner and interstitial notifications.
/// Attach this script to the same GameObject as your MmediaAdBase instance
/// </summary>
public class MmediaAdListener : MonoBehaviour {

	/// <summary>
	/// When false, every handler below does nothing, since logging is all they do.
	/// </summary>
	bool _debug = true;
	
	/// <summary>
	/// Kept across scene loads, so the subscriptions made in OnEnable survive scene changes.
	/// </summary>
	void Awake()
	{
		// Initialize Mmedia singleton
		DontDestroyOnLoad(this);
		// The returned instance is not kept; the call is made only for its effect.
		MmediaAd.Instance();
	}
	
	// Register for events
	void OnEnable()
	{
		// Banner Delegates
		// Invoked when banner is available
		MmediaAdAgent.OnReceiveAd 				+= OnReceiveAd;
		// Invoked when there is no banner available
		MmediaAdAgent.OnFailedToReceiveAd 		+= OnFailedToReceiveAd;
		// Each += here needs a matching -= in OnDisable, or a disabled listener keeps receiving
		// these static callbacks.
		MmediaAdAgent.OnPresentScreen 			+= OnPresentScreen;
		MmediaAdAgent.OnDismissScreen 			+= OnDismissScreen;
		MmediaAdAgent.OnLeaveApplication 		+= OnLeaveApplication;
		
		// Interstitial Delegates
		MmediaAdAgent.OnReceiveAdInterstitial 		+= OnReceiveAdInterstitial;
		// Like the banner failure, this one passes an error string, which is only logged.
		MmediaAdAgent.OnFailedToReceiveAdInterstitial	+= OnFailedToReceiveAdInterstitial;
		MmediaAdAgent.OnPresentScreenInterstitial 	+= OnPresentScreenInterstitial;
		MmediaAdAgent.OnDismissScreenInterstitial 	+= OnDismissScreenInterstitial;
		MmediaAdAgent.OnLeaveApplicationInterstitial	+= OnLeaveApplicationInterstitial;
		
		// Prestitial Delegates
		MmediaAdAgent.OnReceiveAdPrestitial 			+= OnReceiveAdPrestitial;
		MmediaAdAgent.OnFailedToReceiveAdPrestitial 	+= OnFailedToReceiveAdPrestitial;
		MmediaAdAgent.OnPresentScreenPrestitial 		+= OnPresentScreenPrestitial;
		MmediaAdAgent.OnDismissScreenPrestitial 		+= OnDismissScreenPrestitial;
		MmediaAdAgent.OnLeaveApplicationPrestitial	+= OnLeaveApplicationPrestitial;
		
		// WP8 Delegates
		// WP8 app has an open tray or takeover ad - stop in game sounds, music, animations, and update your UI if you are hiding a button.
		MmediaAdAgent.OnAdShown					+= OnAdShown;
		// All tray or takeover ads are hidden - play in game sounds, music, animations, etc.
		MmediaAdAgent.OnAdHidden					+= OnAdHidden;
	}
	
	// Unregister for events
	void OnDisable()
	{
		// Unregister for banner events
		MmediaAdAgent.OnReceiveAd 				-= OnReceiveAd;
		// Removal mirrors OnEnable one for one; otherwise the static events would keep this object
		// reachable after it is destroyed.
		MmediaAdAgent.OnFailedToReceiveAd 		-= OnFailedToReceiveAd;
		MmediaAdAgent.OnPresentScreen 			-= OnPresentScreen;
		MmediaAdAgent.OnDismissScreen 			-= OnDismissScreen;
		MmediaAdAgent.OnLeaveApplication 		-= OnLeaveApplication;
		
		// Unregister for interstitial events
		MmediaAdAgent.OnReceiveAdInterstitial 		-= OnReceiveAdInterstitial;
		MmediaAdAgent.OnFailedToReceiveAdInterstitial	-= OnFailedToReceiveAdInterstitial;
		MmediaAdAgent.OnPresentScreenInterstitial 	-= OnPresentScreenInterstitial;
		MmediaAdAgent.OnDismissScreenInterstitial 	-= OnDismissScreenInterstitial;
		MmediaAdAgent.OnLeaveApplicationInterstitial	-= OnLeaveApplicationInterstitial;
		
		// Unregister for prestitial events
		MmediaAdAgent.OnReceiveAdPrestitial 			-= OnReceiveAdPrestitial;
		MmediaAdAgent.OnFailedToReceiveAdPrestitial 	-= OnFailedToReceiveAdPrestitial;
		MmediaAdAgent.OnPresentScreenPrestitial 		-= OnPresentScreenPrestitial;
		MmediaAdAgent.OnDismissScreenPrestitial 		-= OnDismissScreenPrestitial;
		MmediaAdAgent.OnLeaveApplicationPrestitial	-= OnLeaveApplicationPrestitial;
		
		// Unregister for WP8 events
		MmediaAdAgent.OnAdShown					-= OnAdShown;
		MmediaAdAgent.OnAdHidden					-= OnAdHidden;
	}
	
	// Banner callback event handlers
	void OnReceiveAd()
	{
		// The message uses GetType(), so a subclass logs under its own type name.
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnReceiveAd() Fired.");
	}
	
	/// <summary>
	/// A failed banner request is not retried here.
	/// </summary>
	void OnFailedToReceiveAd( string err )
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + err);
	}
	
	void OnPresentScreen()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnPresentScreen() Fired.");
	}
	
	void OnDismissScreen()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnDismissScreen() Fired.");
	}
	
	void OnLeaveApplication()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnLeaveApplication() Fired.");
	}
	
	// Interstitial callback event handlers
	void OnReceiveAdInterstitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnReceiveAdInterstitial() Fired.");
	}
	
	/// <summary>
	/// A failed interstitial request is not retried here either.
	/// </summary>
	void OnFailedToReceiveAdInterstitial( string err )
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
	}
	
	void OnPresentScreenInterstitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnPresentScreenInterstitial() Fired.");
	}
	
	void OnDismissScreenInterstitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnDismissScreenInterstitial() Fired.");
	}
	
	void OnLeaveApplicationInterstitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired.");
	}
	
	// Prestitial callback event handlers
	void OnReceiveAdPrestitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnReceiveAdPrestitial() Fired.");
	}
	
	void OnFailedToReceiveAdPrestitial( string err )
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnFailedToReceiveAdPrestitial() Fired. Error: " + err);
	}
	
	void OnPresentScreenPrestitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnPresentScreenPrestitial() Fired.");
	}
	
	void OnDismissScreenPrestitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnDismissScreenPrestitial() Fired.");
	}
	
	void OnLeaveApplicationPrestitial()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnLeaveApplicationPrestitial() Fired.");
	}
	
	// WP8 callback event handlers
	// Only available on WP8, onAdShown/onAdHidden are no-ops on other platforms but you can include them in your MmediaAdListener.
	void OnAdShown()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnAdShown() Fired.");
	}
	
	void OnAdHidden()
	{
		if(_debug)
			Debug.Log(this.GetType().ToString() + " - OnAdHidden() Fired.");
	}
}
