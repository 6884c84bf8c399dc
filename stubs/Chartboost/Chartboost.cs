// Stand-in for the Chartboost SDK (ChartboostSDK): interstitials and rewarded videos are ready once cached, a show
// raises the display event and stays open until AdStandIns closes it (dismiss; a rewarded video completes first).
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        NoAdFound
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        static readonly HashSet<CBLocation> videos = new HashSet<CBLocation>();

        public static void cacheInterstitial(CBLocation location)
        {
            // Caching here makes the location ready at once, with no request and no load failure,
            // unlike Chartboost, which caches over the network.
            interstitials.Add(location);
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return interstitials.Contains(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!interstitials.Remove(location))
            {
                didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
                return;
            }
            AdStandIns.AdStandIns.Show("chartboost interstitial " + location, () => didDismissInterstitial?.Invoke(location));
            didDisplayInterstitial?.Invoke(location);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            videos.Add(location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return videos.Contains(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!videos.Remove(location))
            {
                Console.WriteLine("[ads] chartboost rewarded video not cached " + location);
                return;
            }
            AdStandIns.AdStandIns.Show("chartboost rewarded video " + location, () =>
            {
                // The reward passed here is always 1, unlike Chartboost, whose completion event
                // carries the reward amount set for the location.
                didCompleteRewardedVideo?.Invoke(location, 1);
                didDismissRewardedVideo?.Invoke(location);
            });
            didDisplayRewardedVideo?.Invoke(location);
        }
    }
}
