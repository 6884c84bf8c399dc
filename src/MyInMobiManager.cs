/*
 * Wraps InMobi's Android interstitials as a PromotionProvider. OnEnable initialises the SDK with
 * the Android app id, starts loading an interstitial and subscribes to show, failure, dismiss and
 * leave-application callbacks. Readiness comes from the SDK's interstitial state string, where
 * READY means an ad can be shown. adIsShowing spans show to dismiss, each dismiss starts loading
 * the next ad, and the show and close callbacks are passed on through static events.
 */
using UnityEngine;
using System;

public class MyInMobiManager : PromotionProvider
{
	private bool adIsShowing;
	public string androidAppId = "YOUR_INMOBI_APP_ID";
	public string iOSAppId = "YOUR_INMOBI_APP_ID";
	
	public static event Action InterstitialWillShowEvent;
	public static event Action InterstitialDidCloseEvent;
	
	void OnEnable()
	{
		Debug.LogError("MyInMobiManager initialized");
		InMobiAndroid.init(androidAppId, null);
		// Loading starts at once so the first hasInterstitial check can already find READY.
		InMobiAndroid.loadInterstitial(androidAppId);
		InMobiAndroidManager.onShowInterstitialScreenEvent += HandledidDisplayInterstitial;
		InMobiAndroidManager.onInterstitialFailedEvent += HandledidFailToLoadInterstitial;
		InMobiAndroidManager.onDismissInterstitialScreenEvent += HandledidCloseInterstitial;
		InMobiAndroidManager.onLeaveApplicationEvent += HandledidClickInterstitial;
	}

	void OnDisable()
	{
		InMobiAndroidManager.onShowInterstitialScreenEvent -= HandledidDisplayInterstitial;
		InMobiAndroidManager.onDismissInterstitialScreenEvent -= HandledidCloseInterstitial;
		InMobiAndroidManager.onInterstitialFailedEvent -= HandledidFailToLoadInterstitial;
		InMobiAndroidManager.onLeaveApplicationEvent -= HandledidClickInterstitial;
	}

	/// <summary>
	/// Leaving the app from the ad sets the out-of-app flag so the resume does not trigger another
	/// ad.
	/// </summary>
	void HandledidClickInterstitial ()
	{
		SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
	}

	#region event handlers
	
	void HandledidDisplayInterstitial()
	{
		Debug.LogError("MyInMobiManager HandledidDisplayInterstitial");
		adIsShowing = true;
		if (InterstitialWillShowEvent != null)
			InterstitialWillShowEvent();
	}
	
	/// <summary>
	/// Only logs the error code; the next load request comes from hasInterstitial when the state is
	/// INIT or UNKNOWN.
	/// </summary>
	void HandledidFailToLoadInterstitial(IMErrorCode error)
	{
		if (error == IMErrorCode.NO_FILL)
		{
			Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: NO_FILL");
		}
		else if (error == IMErrorCode.DO_MONETIZE)
		{
			Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: DO_MONETIZE");
		}
		else if (error == IMErrorCode.DO_NOTHING)
		{
			Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: DO_NOTHING");
		}
		else if (error == IMErrorCode.INTERNAL_ERROR)
		{
			Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: INTERNAL_ERROR");
		}
		else if (error == IMErrorCode.INVALID_REQUEST)
		{
			Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: INVALID_REQUEST");
		}
		else if (error == IMErrorCode.NETWORK_ERROR)
		{
			Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: NETWORK_ERROR");
		}
	}
	
	void HandledidCloseInterstitial()
	{
		Debug.LogError("MyInMobiManager HandledidCloseInterstitial");
		adIsShowing = false;
		if (InterstitialDidCloseEvent != null)
			InterstitialDidCloseEvent();
		
		InMobiAndroid.loadInterstitial(androidAppId);
	}
	#endregion
	
	public override void showInterstitial()
	{
		Debug.LogError("MyInMobiManager showInterstitial");
		if (InMobiAndroid.getInterstitialState().Equals("READY"))
		{
			Debug.LogError("MyInMobiManager showInterstitial hasInterstitial");
			InMobiAndroid.showInterstitial();
		}
	}

	/// <summary>
	/// READY returns true. In INIT or UNKNOWN a load is requested and false is returned; any other
	/// state returns false without a new request.
	/// </summary>
	public override bool hasInterstitial()
	{
		Debug.LogError("MyInMobiManager hasInterstitial: " + InMobiAndroid.getInterstitialState());
		if (InMobiAndroid.getInterstitialState().Equals("READY"))
		{
			return true;
		}
		if (InMobiAndroid.getInterstitialState().Equals("INIT") || InMobiAndroid.getInterstitialState().Equals("UNKNOWN"))
		{
			InMobiAndroid.loadInterstitial(androidAppId);
		}
		return false;
	}
	
	public override bool AdIsShowing()
	{
		return adIsShowing;
	}
}
