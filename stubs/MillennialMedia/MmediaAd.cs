// Stand-in for the Millennial Media plug-in (MmediaAd, MmediaAdAgent): a banner load prints and raises OnReceiveAd;
// a destroy prints. Its listener (MmediaAdListener in src) hears the agent's static events.
using System;
using UnityEngine;

public class MmediaAd
{
    public enum BannerAdType
    {
        Standard
    }

    public enum AdLayout
    {
        BottomBanner
    }

    static MmediaAd instance;

    public static MmediaAd Instance()
    {
        return instance ?? (instance = new MmediaAd());
    }

    public void Init(string apid, string interstitialApid, string prestitialApid)
    {
        Console.WriteLine("[ads] mmedia init " + apid);
    }

    public void LoadBannerAd(BannerAdType type, AdLayout layout, bool refresh)
    {
        Console.WriteLine("[ads] mmedia banner load " + type + " " + layout);
        // A banner load here reports a received ad at once and never fails, unlike the SDK, which
        // fetches the ad first.
        MmediaAdAgent.ReceiveAd();
    }

    public void DestroyBannerAd()
    {
        Console.WriteLine("[ads] mmedia banner destroy");
    }
}

public class MmediaAdAgent : MonoBehaviour
{
    public static event Action OnReceiveAd;
    public static event Action<string> OnFailedToReceiveAd;
    public static event Action OnPresentScreen;
    public static event Action OnDismissScreen;
    public static event Action OnLeaveApplication;
    public static event Action OnReceiveAdInterstitial;
    public static event Action<string> OnFailedToReceiveAdInterstitial;
    public static event Action OnPresentScreenInterstitial;
    public static event Action OnDismissScreenInterstitial;
    public static event Action OnLeaveApplicationInterstitial;
    public static event Action OnReceiveAdPrestitial;
    public static event Action<string> OnFailedToReceiveAdPrestitial;
    public static event Action OnPresentScreenPrestitial;
    public static event Action OnDismissScreenPrestitial;
    public static event Action OnLeaveApplicationPrestitial;
    public static event Action OnAdShown;
    public static event Action OnAdHidden;

    internal static void ReceiveAd()
    {
        OnReceiveAd?.Invoke();
    }
}
