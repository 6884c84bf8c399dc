// Stand-in for the AppLovin plug-in: an interstitial is ready once preloaded; events go as strings to the listener
// object named in SetUnityAdListener (found by name, sent onAppLovinEventReceived). A shown ad stays open until
// AdStandIns closes it (HIDDENINTER).
using System;
using UnityEngine;

public static class AppLovin
{
    static string listener;
    static bool loaded;

    public static void InitializeSdk()
    {
        Console.WriteLine("[ads] applovin init");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listener = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        loaded = true;
        Send("LOADEDINTER");
    }

    public static bool HasPreloadedInterstitial()
    {
        return loaded;
    }

    public static void ShowInterstitial()
    {
        if (!loaded)
        {
            Send("LOADINTERFAILED");
            return;
        }
        loaded = false;
        AdStandIns.AdStandIns.Show("applovin interstitial", () => Send("HIDDENINTER"));
        Send("DISPLAYEDINTER");
    }

    static void Send(string ev)
    {
        GameObject target = listener == null ? null : GameObject.Find(listener);
        if (target != null)
        {
            target.SendMessage("onAppLovinEventReceived", ev);
        }
    }
}
