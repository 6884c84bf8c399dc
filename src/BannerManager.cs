/*
 * Shows one bottom banner from either InMobi or Millennial Media, choosing which goes first from
 * the BannerPriority database table. OnEnable creates the Millennial agent and listener objects
 * once, subscribes to both networks' events and initialises Millennial. showBanner asks the first
 * network; if it fails, its failure handler destroys it and, when it was the first choice, loads
 * the other, so each network backs up the other once. millenialBannerShowing records which network
 * hideBanner must destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BannerManager : MonoBehaviour
{
	public GameObject MoPubManagerObject;
	public GameObject MillenialListenerObject;
	public GameObject MillenialAgentObject;
	
	public bool adsEnabled = true;
	public bool testAds = true;

	/*
	The id for the banner ads must be obtained from an ad network, such as MoPub.
	Create one on their website and paste it here. You can leave these blank and call LoadBanner, but it needs to be here when you eventually go to your main App Store release XCode build.
	*/
	public string androidInMobiBannerAdUnitId = "YOUR_INMOBI_APP_ID";
	public string androidMMediaBannerAdUnitId = "YOUR_MMEDIA_AD_UNIT_ID";
	public string iPhoneMobupBannerAdUnitId = "YOUR_IPHONE_BANNER_AD_UNIT_ID";
	public string iPadMobupBannerAdUnitId = "YOUR_IPAD_BANNER_AD_UNIT_ID";
	
	private bool millenialBannerShowing;
	private bool inMobiFirst;

	public void OnEnable()
	{
		// Looked up by name so re-enabling or a second BannerManager does not create another
		// agent; the clone keeps the prefab's name, so the lookup finds it only if that name is
		// MmediaAdAgent.
		if (GameObject.Find("MmediaAdAgent") == null)
		{
			GameObject agent = Instantiate(MillenialAgentObject);
			agent.name = MillenialAgentObject.name;
			DontDestroyOnLoad(agent);
		}
		
		if (GameObject.Find("MmediaAdListener") == null)
		{
			GameObject listener = Instantiate(MillenialListenerObject);
			listener.name = MillenialListenerObject.name;
			DontDestroyOnLoad(listener);
		}

		InMobiAndroidManager.onBannerInteractionEvent += InMobiBannerClicked;
		InMobiAndroidManager.onBannerRequestFailedEvent += InMobiBannerFailed;
		InMobiAndroidManager.onBannerRequestSucceededEvent += InMobiBannerSucceded;

		MmediaAdAgent.OnLeaveApplication += MmediaBannerClicked;
        MmediaAdAgent.OnFailedToReceiveAd += MmediaBannerFailed;

		MmediaAd.Instance().Init(androidMMediaBannerAdUnitId, string.Empty, string.Empty);

		SetPriority();
    }

	/// <summary>
	/// Rows are read in order: an InMobi row with rank 1 sets inMobiFirst, a MillenialMedia row
	/// with rank 1 clears it, so the later rank-1 row wins and other ranks change nothing. An
	/// unknown provider or a non-integer rank stops reading and puts Millennial first.
	/// </summary>
	void SetPriority()
	{
		List<string> _columns = new List<string>();
		_columns.Add("Provider");
		_columns.Add("Priority");
		SQLFormater _sqlFormater = new SQLFormater("BannerPriority");
		_sqlFormater._columnHeaders = _columns;
		DataTable priorityTable = DAL.Select(_sqlFormater);

		int priority;
		bool error = false;

		foreach (DataRow _row in priorityTable.Rows)
		{			
			if (_row["Provider"].ToString().Equals("InMobi"))
			{
				if (Int32.TryParse(_row["Priority"].ToString(), out priority))
				{
					if (priority == 1)
					{
						inMobiFirst = true;
					}
				}
				else
				{
					error = true;
					break;
				}				
			}			
			else if (_row["Provider"].ToString().Equals("MillenialMedia"))
			{
				if (Int32.TryParse(_row["Priority"].ToString(), out priority))
				{
					if (priority == 1)
					{
						inMobiFirst = false;
					}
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
			Debug.LogError("Priority parsing for banner failed");
			inMobiFirst = false;
		}
		else
		{
			Debug.LogError("Priority parsing for banner succeded");
		}
	}
	
	void OnDisable()
	{
		InMobiAndroidManager.onBannerInteractionEvent -= InMobiBannerClicked;
		InMobiAndroidManager.onBannerRequestFailedEvent -= InMobiBannerFailed;
		InMobiAndroidManager.onBannerRequestSucceededEvent -= InMobiBannerSucceded;

		MmediaAdAgent.OnLeaveApplication -= MmediaBannerClicked;
		MmediaAdAgent.OnFailedToReceiveAd -= MmediaBannerFailed;
	}

	#region event handlers
	
	void InMobiBannerClicked(Dictionary<string,object> parameters)
	{
	}
	
	/// <summary>
	/// Leaving the app through the banner sets the out-of-app flag, so AdsManager ignores the next
	/// ad call on return.
	/// </summary>
	void MmediaBannerClicked()
	{
		SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
	}

	/// <summary>
	/// When Millennial fails as the first choice, InMobi is tried; when Millennial was already the
	/// fallback, no further banner is requested.
	/// </summary>
	void MmediaBannerFailed(string error)
	{
		MmediaAd.Instance().DestroyBannerAd();
		
		if (!inMobiFirst)
		{
			CreateInMobiBanner();
		}
	}
	
	/// <summary>
	/// Clears the Millennial flag first so hideBanner will destroy the InMobi banner.
	/// </summary>
	void CreateInMobiBanner()
	{
		millenialBannerShowing = false;
		InMobiAndroid.createBanner(InMobiAdPosition.BOTTOM_CENTER, androidInMobiBannerAdUnitId, InMobiAdSize.IAB_LEADERBOARD, 45);
	}

	void InMobiBannerSucceded()
	{
	}
	
	void InMobiBannerFailed(IMErrorCode error)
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

		// Mirror of MmediaBannerFailed: InMobi failing as first choice falls back to Millennial,
		// while InMobi failing as the fallback ends the chain.
		InMobiAndroid.destroyBanner();
		if (inMobiFirst)
		{
			MmediaAd.Instance().LoadBannerAd(MmediaAd.BannerAdType.Standard, MmediaAd.AdLayout.BottomBanner, false);
			millenialBannerShowing = true;
		}
	}
	
	#endregion

	public void showBanner()
	{
        	if (inMobiFirst){
		CreateInMobiBanner();}
		else
		{
			MmediaAd.Instance().LoadBannerAd(MmediaAd.BannerAdType.Standard, MmediaAd.AdLayout.BottomBanner, false);
			millenialBannerShowing = true;
		}

	}
	
	/// <summary>
	/// Destroys whichever network millenialBannerShowing points at; with the flag false it destroys
	/// the InMobi banner even if none was created.
	/// </summary>
	public void hideBanner()
	{
		if (!millenialBannerShowing)
		{
			InMobiAndroid.destroyBanner();
		}
		else
		{
			MmediaAd.Instance().DestroyBannerAd();
			millenialBannerShowing = false;
		}
	}

}
