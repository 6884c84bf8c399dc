/*
 * Decides when and from which ad network to show full-screen interstitials, and drives the banner
 * and Chartboost rewarded videos. Awake clones each configured provider prefab and the banner
 * prefab into objects that survive scene loads, unless ads are off. OnEnable subscribes to each
 * provider's show and close events and loads the interval table and the priority order from the
 * database. Each placement (L is used at launch, B on resume from background, and G) counts its
 * calls in SecurePlayerPrefs and fires an ad only on every Nth call, trying providers in priority
 * order. The stored OutFromAppForActions flag and onAppPausedFinished together keep an ad's own
 * trip out of the app from triggering another ad on resume.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ChartboostSDK;
using QUADETRA.QUADETRACockpit;

public class AdsManager : MonoBehaviour
{
	public enum Providers{
		InMobi,
		Chartboost,
		Applovin,
		CrossPromotion
	}

	[System.Serializable]
	public struct InterstitialProviders{
		public PromotionProvider managerObject;
		public Providers nameEnum;
	}

	/// <summary>
	/// Inspector list pairing each provider enum with its prefab; each nameEnum may appear once,
	/// since CreateProviderDictionary adds them with Dictionary.Add, which throws on a repeat.
	/// </summary>
	public InterstitialProviders[] interProviders;
	/// <summary>
	/// Built from interProviders, then replaced in Awake by the live clones; it stays null when ads
	/// are off at Awake, so reads sit behind an AdsFree() check.
	/// </summary>
	private Dictionary<Providers, PromotionProvider> providers;
	public BannerManager banner;

	private bool applicationPaused;
	private bool onAppPausedFinished = true;

	/// <summary>
	/// Priority rank (1 is tried first) mapped to provider, filled by SetPriority.
	/// </summary>
	Dictionary<int, Providers> priority;
	/// <summary>
	/// Calls needed per placement before an ad fires, copied from the three public fields in
	/// OnEnable, so later changes to those fields apply only on the next enable.
	/// </summary>
	Dictionary<POPs, int> intervals;

	public int intervalPopA = 2;
	public int intervalPopB = 4;
	public int intervalPopC = 4;

	/// <summary>
	/// When true, closing an interstitial does not bring the banner back; ShowBanner clears it and
	/// HideBanner sets it.
	/// </summary>
	private bool dontShowBannerOnExit;
	/// <summary>
	/// Set by the completion callback and reported on dismiss, so a video closed before completion
	/// reports false.
	/// </summary>
	private bool rewardedVideoCompleted;

	public static event Action InterstitialWillShowEvent;
	public static event Action InterstitialDidCloseEvent;
	
	void OnEnable()
	{		
		ChartboostManager.InterstitialDidCloseEvent += InterstitialDidClose;
		ChartboostManager.InterstitialWillShowEvent += InterstitialWillShow;

		MyInMobiManager.InterstitialDidCloseEvent += InterstitialDidClose;
		MyInMobiManager.InterstitialWillShowEvent += InterstitialWillShow;

		AppLovinManager.InterstitialDidCloseEvent += InterstitialDidClose;
		AppLovinManager.InterstitialWillShowEvent += InterstitialWillShow;

		PosterLoader.InterstitialDidCloseEvent += InterstitialDidClose;
		PosterLoader.InterstitialWillShowEvent += InterstitialWillShow;

		OpenIABManager.adsRemovedEvent += HideBanner;

		Chartboost.didDisplayRewardedVideo += RewardedVideoDidDisplay;
		Chartboost.didCompleteRewardedVideo += RewardedVideoDidComplete;
		Chartboost.didDismissRewardedVideo += RewardedVideoDidDismiss;
		// Caches a rewarded video up front so HasRewardedVideo can find one ready.
		Chartboost.cacheRewardedVideo(CBLocation.Default);

		intervals = new Dictionary<POPs, int> {
			{ POPs.L, intervalPopA },
			{ POPs.B, intervalPopB },
			{ POPs.G, intervalPopC }
		};

		SetPriority();
	}

	private void Start()
	{
		// The G counter is reset on every launch, so G intervals never carry over between
		// sessions, unlike L and B.
		SecurePlayerPrefs.SetInt(POPs.G.ToString(), 0, "SECURE_PREFS_KEY");
		// No banner until ShowBanner is called, so an interstitial closing at launch does not show
		// one.
		dontShowBannerOnExit = true;
		if (SecurePlayerPrefs.GetInt("AdsNotFirstLaunch", 0, "SECURE_PREFS_KEY") == 1)
		{
			// Range(0, 100) on ints yields 0 to 99, so 0..80 (81 of 100 values) go to the normal
			// interstitial and 81..99 (19 of 100) to cross promotion.
			int random = UnityEngine.Random.Range(0, 100);
			if (random <= 80)
			{
				ShowInterstitial(POPs.L);
			}
			else
			{
				ShowCrossPromotion(POPs.L);
			}
		}
		else
		{
			// The first launch only records itself and shows no ad.
			SecurePlayerPrefs.SetInt("AdsNotFirstLaunch", 1, "SECURE_PREFS_KEY");
		}
	}

	private void CreateProviderDictionary()
	{
		providers = new Dictionary<Providers, PromotionProvider>();
		foreach (InterstitialProviders t in interProviders)
		{
			providers.Add(t.nameEnum, t.managerObject);
		}
	}

	void Awake()
	{
		SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, "SECURE_PREFS_KEY");//will be 1 only if we click to go out of app (chartboost/cross promotion etc..)
		if (!AdsFree())
		{
			CreateProviderDictionary();
			// Clones every provider prefab, keeps its name and marks it to survive scene loads, so
			// providers and their event subscriptions persist; the dictionary then points at the
			// clones, not the prefabs.
			Dictionary<Providers, PromotionProvider> clones = new Dictionary<Providers, PromotionProvider>();
			foreach (Providers providerName in providers.Keys)
			{
				PromotionProvider prefab;
				if (providers.TryGetValue(providerName, out prefab))
				{
					PromotionProvider clone = Instantiate(prefab);
					clone.name = prefab.name;
					DontDestroyOnLoad(clone);
					clones.Add(providerName, clone);
				}
			}
			providers = clones;
			// With HideBanner stored as 1, no banner object is created and banner still references
			// the prefab.
			if (SecurePlayerPrefs.GetInt("HideBanner", 0, "SECURE_PREFS_KEY") == 0)
			{
				BannerManager bannerManager = Instantiate(banner);
				bannerManager.name = banner.name;
				banner = bannerManager;
				DontDestroyOnLoad(banner);
			}
		}
	}

	void ShowInterstitialFromBG()
	{
		Debug.LogError("AdsManager applicationReturnedFromBG");
		ShowInterstitial(POPs.B);
	}

	/// <summary>
	/// Loads the interstitial order from the InterstitialPriority table, one provider name and
	/// integer rank per row; the table spells AppLovin where the enum has Applovin. An unknown name
	/// or a non-integer rank stops parsing, discards rows already read and uses InMobi 1,
	/// Chartboost 2, AppLovin 3, which leaves cross promotion out. Ranks must be unique, since a
	/// repeated rank makes Dictionary.Add throw.
	/// </summary>
	void SetPriority()
	{
		List<string> _columns = new List<string>();
		_columns.Add("Provider");
		_columns.Add("Priority");
		SQLFormater _sqlFormater = new SQLFormater("InterstitialPriority");
		_sqlFormater._columnHeaders = _columns;
		DataTable priorityTable = DAL.Select(_sqlFormater);

		int priorityNumber;
		bool error = false;

		priority = new Dictionary<int, Providers>();
		foreach (DataRow _row in priorityTable.Rows)
		{			
			if (_row["Provider"].ToString().Equals("InMobi"))
			{
				if (Int32.TryParse(_row["Priority"].ToString(), out priorityNumber))
				{
					priority.Add(priorityNumber, Providers.InMobi);
				}
				else
				{
					error = true;
					break;
				}				
			}			
			else if (_row["Provider"].ToString().Equals("Chartboost"))
			{
				if (Int32.TryParse(_row["Priority"].ToString(), out priorityNumber))
				{
					priority.Add(priorityNumber, Providers.Chartboost);
				}
				else
				{
					error = true;
					break;
				}				
			}
			else if (_row["Provider"].ToString().Equals("AppLovin"))
			{
				if (Int32.TryParse(_row["Priority"].ToString(), out priorityNumber))
				{
					priority.Add(priorityNumber, Providers.Applovin);
				}
				else
				{
					error = true;
					break;
				}					
			}
			else if (_row["Provider"].ToString().Equals("CrossPromotion"))
			{
				if (Int32.TryParse(_row["Priority"].ToString(), out priorityNumber))
				{
					priority.Add(priorityNumber, Providers.CrossPromotion);
				}
				else
				{
					error = true;
					break;
				}		
			}
			else
			{
				error = true;
				break;
			}
		}

		if (error)
		{
			Debug.LogError("Priority parsing for interstitial failed");
			priority = new Dictionary<int, Providers>{{ 2, Providers.Chartboost },
				{ 1, Providers.InMobi },
				{ 3, Providers.Applovin }
			};
		}
		else
		{
			Debug.LogError("Priority parsing for interstitial succeded");
		}
	}

	void OnDisable()
	{
		ChartboostManager.InterstitialDidCloseEvent -= InterstitialDidClose;
		ChartboostManager.InterstitialWillShowEvent -= InterstitialWillShow;
		
		MyInMobiManager.InterstitialDidCloseEvent -= InterstitialDidClose;
		MyInMobiManager.InterstitialWillShowEvent -= InterstitialWillShow;

		AppLovinManager.InterstitialDidCloseEvent -= InterstitialDidClose;
		AppLovinManager.InterstitialWillShowEvent -= InterstitialWillShow;

		PosterLoader.InterstitialDidCloseEvent -= InterstitialDidClose;
		PosterLoader.InterstitialWillShowEvent -= InterstitialWillShow;

		OpenIABManager.adsRemovedEvent -= HideBanner;

		Chartboost.didDisplayRewardedVideo -= RewardedVideoDidDisplay;
		Chartboost.didCompleteRewardedVideo -= RewardedVideoDidComplete;
		Chartboost.didDismissRewardedVideo -= RewardedVideoDidDismiss;
	}

	#region Events

	/// <summary>
	/// Runs when any provider's interstitial closes: restores the banner only if one was requested,
	/// clears the out-of-app flag because the ad is over, then forwards to this class's own static
	/// event.
	/// </summary>
	void InterstitialDidClose()
	{
		Debug.LogError("InterstitialDidClose fired");
		if (!dontShowBannerOnExit)
		{
			ShowBanner();
		}
		SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, "SECURE_PREFS_KEY");

		if (InterstitialDidCloseEvent != null)
			InterstitialDidCloseEvent();
	}

	void InterstitialWillShow()
	{
		if (InterstitialWillShowEvent != null)
			InterstitialWillShowEvent();
	}

	/// <summary>
	/// Callbacks arrive as display, complete (only if watched through), dismiss; the flag is reset
	/// here so an earlier completion cannot carry into this video.
	/// </summary>
	void RewardedVideoDidDisplay(CBLocation location)
	{
		rewardedVideoCompleted = false;
		AdsManagerEventHandler.OnRewardedVideoStarted(true);
	}

	void RewardedVideoDidComplete(CBLocation location, int reward)
	{
		rewardedVideoCompleted = true;
	}

	/// <summary>
	/// Reports the result to listeners, then caches the next video.
	/// </summary>
	void RewardedVideoDidDismiss(CBLocation location)
	{
		AdsManagerEventHandler.OnRewardedVideoFinished(rewardedVideoCompleted);
		Chartboost.cacheRewardedVideo(CBLocation.Default);
	}

	#endregion

	#region Public Methods
	/// <summary>
	/// Counts one call for the placement and shows an interstitial on every intervals[pop]-th call.
	/// Example with the B interval at 4: stored counts go 1, 2, 3, then the 4th call reaches 4,
	/// resets to 0 and tries the providers; the count resets even when no provider has an ad ready.
	/// Nothing is counted while ads are off or one is already showing.
	/// </summary>
	public void ShowInterstitial(POPs pop)
	{
		// A stored 1 means the app was just left for an ad or its click; this one call is consumed
		// without counting so the return does not trigger another ad, and for B it re-arms the
		// resume check.
		if (SecurePlayerPrefs.GetInt("OutFromAppForActions", 0, "SECURE_PREFS_KEY") == 1){
			SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, "SECURE_PREFS_KEY");
			if (pop == POPs.B)
			{
				onAppPausedFinished = true;
			}
			return;
		}
		// AdsFree() is tested first so providers, which Awake only builds when ads are on, is not
		// read otherwise.
		if (!AdsFree() && !AdIsShowing())
		{
			int popCount = SecurePlayerPrefs.GetInt(pop.ToString(), 0, "SECURE_PREFS_KEY");
			popCount++;

			if (popCount >= intervals[pop])
			{
				popCount = 0;
				ShowInterstitial();
			}

			SecurePlayerPrefs.SetInt(pop.ToString(), popCount, "SECURE_PREFS_KEY");
		}
	}

	/// <summary>
	/// Same counting and out-of-app handling as ShowInterstitial(POPs), but on the chosen call it
	/// prefers the cross-promotion provider and falls back to the priority list when that provider
	/// is missing or has nothing loaded.
	/// </summary>
	private void ShowCrossPromotion(POPs pop)
	{
		if (SecurePlayerPrefs.GetInt("OutFromAppForActions", 0, "SECURE_PREFS_KEY") == 1){
			SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, "SECURE_PREFS_KEY");
			if (pop == POPs.B)
			{
				onAppPausedFinished = true;
			}
			return;
		}
		if (!AdsFree() && !AdIsShowing())
		{			
			int popCount = SecurePlayerPrefs.GetInt(pop.ToString(), 0, "SECURE_PREFS_KEY");
			popCount++;
			
			if (popCount >= intervals[pop])
			{
				popCount = 0;

				PromotionProvider promotionProvider;
				if (providers.TryGetValue(Providers.CrossPromotion, out promotionProvider))
				{

					if (promotionProvider != null && promotionProvider.hasInterstitial())
					{
						// Set before showing so the resume after this ad is not treated as a fresh
						// return.
						SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
						HideBannerForAd();
						promotionProvider.showInterstitial();						
					}
					else
					{
						ShowInterstitial();
					}
				}
				else
				{
					ShowInterstitial();
				}
			}			
			SecurePlayerPrefs.SetInt(pop.ToString(), popCount, "SECURE_PREFS_KEY");
		}
	}
	
	/// <summary>
	/// Walks ranks 1 to providers.Count and shows the first provider with a loaded interstitial.
	/// Ranks above the provider count are never tried: with 3 providers a rank 4 entry is skipped,
	/// and a missing rank is passed over. Each provider checked and found empty is asked by
	/// hasInterstitial() to load one.
	/// </summary>
	private void ShowInterstitial()
	{						
		for (int i = 1; i <= providers.Count; i++)
		{
			Providers providerName;
			
			PromotionProvider promotionProvider;
			if (priority.TryGetValue(i, out providerName) && providers.TryGetValue(providerName, out promotionProvider))
			{
				if (promotionProvider != null && promotionProvider.hasInterstitial())
				{					
					SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
					// InMobi's ad leaves the pause flag disarmed so the resume it causes is
					// swallowed by OnApplicationPause; other providers leave it armed.
					if (providerName != Providers.InMobi) {
						onAppPausedFinished = true;
					}
					else
					{
						onAppPausedFinished = false;
					}
					// Hides the banner without setting dontShowBannerOnExit, so
					// InterstitialDidClose can restore it.
					HideBannerForAd();
					promotionProvider.showInterstitial();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Marks the banner as wanted even when ads are off or HideBanner is stored as 1, so later
	/// interstitial closes still call back here and repeat the check.
	/// </summary>
	public void ShowBanner()
	{
		dontShowBannerOnExit = false;
		Debug.LogError("ShowBanner fired");
		if (!AdsFree() && SecurePlayerPrefs.GetInt("HideBanner", 0, "SECURE_PREFS_KEY")!=1)
		{
			if (banner != null)
				banner.showBanner();
		}
	}

	/// <summary>
	/// Subscribed to the store's ads-removed event in OnEnable; also marks the banner unwanted so
	/// closing ads no longer restores it.
	/// </summary>
	public void HideBanner()
	{
		dontShowBannerOnExit = true;
		if (banner != null)
			banner.hideBanner();
	}

	private void HideBannerForAd()
	{
		if (banner != null)
			banner.hideBanner();
	}

	/// <summary>
	/// A miss requests a cache, so a later check may find a video ready.
	/// </summary>
	public bool HasRewardedVideo()
	{
		if (Chartboost.hasRewardedVideo(CBLocation.Default))
		{
			return true;
		}
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		return false;
	}

	public void ShowRewardedVideo()
	{
		Chartboost.showRewardedVideo(CBLocation.Default);
	}
	#endregion

	#region private methods
	
	bool AdsFree()
	{
		return Cockpit.AdsFree;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		Debug.LogError("OnApplicationPause fired with status " + pauseStatus);
		// An armed onAppPausedFinished schedules a B ad and disarms until that ad re-arms it; a
		// disarmed flag (left by InMobi's own ad) only re-arms, swallowing that ad's resume.
		if (!pauseStatus)//coming back from app
		{			
			if (onAppPausedFinished)
			{
				onAppPausedFinished = false;
				// The B check runs after a short wait in ShowInterstitialOnBGB.
				StartCoroutine(ShowInterstitialOnBGB());
			}
			else
			{
				
				onAppPausedFinished = true;
			}
		}		
	}

	/// <summary>
	/// Re-arms the pause flag before counting a B call, so the next resume can schedule again even
	/// if this call shows no ad; an InMobi ad chosen here disarms it again inside
	/// ShowInterstitial().
	/// </summary>
	IEnumerator ShowInterstitialOnBGB()
	{
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
		Debug.LogError("AdsManager applicationPaused");
		onAppPausedFinished = true;
		ShowInterstitial(POPs.B);
	}

	void OnApplicationFocus(bool status)
	{
		Debug.LogError("OnApplicationFocus fired with status " + status);
	}

	void OnApplicationQuit()
	{
		Debug.LogError("OnApplicationQuit fired");
	}

	/// <summary>
	/// True if any provider reports an ad on screen; stops at the first one.
	/// </summary>
	bool AdIsShowing()
	{
		foreach (PromotionProvider provider in providers.Values)
		{
			Debug.LogError("Ad is showing: " + provider.AdIsShowing());
			if (provider.AdIsShowing())
			{
				return true;
			}
		}
		return false;
	}
	
	#endregion
}
