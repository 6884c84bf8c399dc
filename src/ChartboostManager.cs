/*
 * Wraps Chartboost interstitials at the HomeScreen location as a PromotionProvider. OnEnable
 * creates the SDK object once, found by its tag, keeps it across scenes, starts caching and
 * subscribes to display, dismiss, failure and click callbacks. adIsShowing is true from display to
 * dismiss, and those two callbacks are forwarded through static events that AdsManager listens to.
 */
using UnityEngine;
using ChartboostSDK;
using System;

public class ChartboostManager : PromotionProvider
{
	public GameObject chartboostSDK;
    private bool adIsShowing;

	public static event Action InterstitialWillShowEvent;
	public static event Action InterstitialDidCloseEvent;

    void OnEnable()
    {
		if (GameObject.FindGameObjectWithTag(chartboostSDK.tag) == null)
		{
			DontDestroyOnLoad(Instantiate(chartboostSDK));
		}

		Chartboost.cacheInterstitial(CBLocation.HomeScreen);

		Chartboost.didDisplayInterstitial += HandledidDisplayInterstitial;
        Chartboost.didDismissInterstitial += HandledidCloseInterstitial;
        Chartboost.didFailToLoadInterstitial += HandledidFailToLoadInterstitial;
		Chartboost.didClickInterstitial += HandledidClickInterstitial;
	}

	/// <summary>
	/// A click leaves the app, so the out-of-app flag stops AdsManager from showing an ad on
	/// return.
	/// </summary>
	void HandledidClickInterstitial (CBLocation location)
	{
		SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
	}

	void OnDisable()
	{
		Chartboost.didDisplayInterstitial -= HandledidDisplayInterstitial;
		Chartboost.didDismissInterstitial -= HandledidCloseInterstitial;
		Chartboost.didFailToLoadInterstitial -= HandledidFailToLoadInterstitial;
		Chartboost.didClickInterstitial -= HandledidClickInterstitial;
	}

	void HandledidDisplayInterstitial (CBLocation location)
	{
		Debug.LogError ("ChartboostManager HandledidDisplayInterstitial");
		adIsShowing = true;
		if (InterstitialWillShowEvent != null)
			InterstitialWillShowEvent();
	}

	void HandledidFailToLoadInterstitial (CBLocation location, CBImpressionError error)
	{
		Debug.LogError ("ChartboostManager HandledidFailToLoadInterstitial");
	}

	void HandledidCloseInterstitial (CBLocation location)
	{
		Debug.LogError ("ChartboostManager HandledidCloseInterstitial");
		adIsShowing = false;
		if (InterstitialDidCloseEvent != null)
			InterstitialDidCloseEvent();
	}

    /// <summary>
    /// Does nothing when no interstitial is cached, so callers check hasInterstitial first.
    /// </summary>
    public override void showInterstitial()
    {		
		Debug.LogError ("ChartboostManager showInterstitial");
		if (Chartboost.hasInterstitial (CBLocation.HomeScreen)) {
			Debug.LogError ("ChartboostManager showInterstitial hasInterstitialß");
			Chartboost.showInterstitial(CBLocation.HomeScreen);
		}
    }

    /// <summary>
    /// A miss requests caching, so a later check can find an ad ready.
    /// </summary>
    public override bool hasInterstitial()
    {
		if (Chartboost.hasInterstitial (CBLocation.HomeScreen)) {
			return true;
		}
		else{			
			Chartboost.cacheInterstitial(CBLocation.HomeScreen);
		}
		return false;
    }

    public override bool AdIsShowing()
    {
        return adIsShowing;
    }
}
