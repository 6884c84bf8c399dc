// Stand-in for the InMobi Android plug-in (InMobiAndroid, InMobiAndroidManager and its enums): an interstitial is
// READY once loaded, a show raises the show-screen event and stays open until AdStandIns closes it; banners print.
using System;
using System.Collections.Generic;

public enum IMErrorCode
{
    INVALID_REQUEST,
    INTERNAL_ERROR,
    NO_FILL,
    DO_MONETIZE,
    DO_NOTHING,
    NETWORK_ERROR
}

public enum InMobiAdPosition
{
    BOTTOM_CENTER
}

public enum InMobiAdSize
{
    IAB_LEADERBOARD
}

public static class InMobiAndroid
{
    static string interstitialState = "UNKNOWN";

    public static void init(string appId, Dictionary<string, string> parameters)
    {
        Console.WriteLine("[ads] inmobi init " + appId);
        interstitialState = "INIT";
    }

    public static void loadInterstitial(string appId)
    {
        // Loading here makes the interstitial READY at once, with no request and no failure,
        // unlike InMobi, which loads over the network.
        interstitialState = "READY";
    }

    public static string getInterstitialState()
    {
        return interstitialState;
    }

    public static void showInterstitial()
    {
        if (interstitialState != "READY")
        {
            InMobiAndroidManager.InterstitialFailed(IMErrorCode.INVALID_REQUEST);
            return;
        }
        interstitialState = "ACTIVE";
        AdStandIns.AdStandIns.Show("inmobi interstitial", () =>
        {
            interstitialState = "INIT";
            InMobiAndroidManager.DismissInterstitialScreen();
        });
        InMobiAndroidManager.ShowInterstitialScreen();
    }

    public static void createBanner(InMobiAdPosition position, string appId, InMobiAdSize size, int refreshSeconds)
    {
        Console.WriteLine("[ads] inmobi banner load " + position + " " + size);
        // A banner request here always succeeds and shows nothing.
        InMobiAndroidManager.BannerRequestSucceeded();
    }

    public static void destroyBanner()
    {
        Console.WriteLine("[ads] inmobi banner destroy");
    }
}

public static class InMobiAndroidManager
{
    public static event Action onShowInterstitialScreenEvent;
    public static event Action onDismissInterstitialScreenEvent;
    public static event Action<IMErrorCode> onInterstitialFailedEvent;
    public static event Action onLeaveApplicationEvent;
    public static event Action<Dictionary<string, object>> onBannerInteractionEvent;
    public static event Action<IMErrorCode> onBannerRequestFailedEvent;
    public static event Action onBannerRequestSucceededEvent;

    internal static void ShowInterstitialScreen()
    {
        onShowInterstitialScreenEvent?.Invoke();
    }

    internal static void DismissInterstitialScreen()
    {
        onDismissInterstitialScreenEvent?.Invoke();
    }

    internal static void InterstitialFailed(IMErrorCode error)
    {
        onInterstitialFailedEvent?.Invoke(error);
    }

    internal static void BannerRequestSucceeded()
    {
        onBannerRequestSucceededEvent?.Invoke();
    }
}
