// Stand-in for the ad screen the phone shows over the game: the ad networks register the ad they show here, and the
// host's `ad close` closes it (each network then raises its dismiss, and for a rewarded video its completion, event).
using System;
using System.Collections.Generic;

namespace AdStandIns
{
    public static class AdStandIns
    {
        static readonly List<KeyValuePair<string, Action>> showing = new List<KeyValuePair<string, Action>>();

        public static void Show(string ad, Action close)
        {
            Console.WriteLine("[ads] show " + ad);
            showing.Add(new KeyValuePair<string, Action>(ad, close));
        }

        public static bool CloseShowingAd()
        {
            if (showing.Count == 0)
            {
                return false;
            }
            KeyValuePair<string, Action> ad = showing[showing.Count - 1];
            showing.RemoveAt(showing.Count - 1);
            Console.WriteLine("[ads] close " + ad.Key);
            ad.Value();
            return true;
        }
    }
}
