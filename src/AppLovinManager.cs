/*
 * Wraps the AppLovin SDK as a PromotionProvider: OnEnable initialises it and preloads an
 * interstitial, and the SDK's string callbacks are routed to display, close and click handlers.
 * While an ad shows it freezes game time, restores the previous scale on close, then preloads the
 * next ad; its static events feed AdsManager.
 */
using UnityEngine;
using System;

public class AppLovinManager : PromotionProvider
{
    private bool adIsShowing;
	float lastTimeScale = 1;

    public static event Action InterstitialWillShowEvent;
	public static event Action InterstitialDidCloseEvent;

    void OnEnable()
    {		
        Debug.LogError("AppLovinManager initialized");
        AppLovin.InitializeSdk();
        // Events are routed by name to the object with this name, so the receiving object must be
        // named to match.
        AppLovin.SetUnityAdListener("AppLovinManager");
		AppLovin.PreloadInterstitial ();
	}

    void onAppLovinEventReceived(string ev)
    {
		// Display, hide and load events are matched by substring, failure and click by exact text;
		// a click marks the app as left so the resume shows no ad.
		if (ev.Contains ("DISPLAYEDINTER")) {
			HandledidDisplayInterstitial();
		}
		else if (ev.Contains ("HIDDENINTER")) {
			HandledidCloseInterstitial();
		}
		else if (ev.Contains ("LOADEDINTER")) {			
		}
		else if (string.Equals (ev, "LOADINTERFAILED")) {
			HandledidFailToLoadInterstitial("LOADINTERFAILED");
		}
		else if (string.Equals (ev, "CLICKED")) {
			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
		}
    }

    void HandledidDisplayInterstitial()
    {
		Debug.LogError ("AppLovinManager HandledidDisplayInterstitial");
        adIsShowing = true;

		// Example: at timeScale 1 the game stops at 0 during the ad and returns to 1 on close.
		lastTimeScale = Time.timeScale;
		Time.timeScale = 0;//code that pauses the game


		if (InterstitialWillShowEvent != null)
			InterstitialWillShowEvent();
    }

    void HandledidFailToLoadInterstitial(string error)
    {
        Debug.LogError("AppLovinManager HandledidFailToLoadInterstitial with error: " + error);
    }

    void HandledidCloseInterstitial()
    {
        Debug.LogError("AppLovinManager HandledidCloseInterstitial");
        adIsShowing = false;
		Time.timeScale = lastTimeScale;//code that unpauses the game

		if (InterstitialDidCloseEvent != null)
			InterstitialDidCloseEvent();

		AppLovin.PreloadInterstitial ();
	}

    public override void showInterstitial()
    {
		Debug.LogError ("AppLovinManager showInterstitial");
		if (AppLovin.HasPreloadedInterstitial()) {
			Debug.LogError ("AppLovinManager showInterstitial hasInterstitial");
			AppLovin.ShowInterstitial ();
		}
    }

    /// <summary>
    /// A miss requests a preload, so a later check can succeed.
    /// </summary>
    public override bool hasInterstitial()
    {
		if (AppLovin.HasPreloadedInterstitial ()) {
			return true;		
		}
		else{
			AppLovin.PreloadInterstitial ();
			return false;
		}
    }

    public override bool AdIsShowing()
    {
        return adIsShowing;
    }
}
