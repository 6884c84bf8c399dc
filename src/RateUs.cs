using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;

using UnityEngine;

/// <summary>
/// Counts game overs and, at the fifth, opens the game's store page once so the player can rate it.
/// </summary>
public static class RateUs
{
    private const int GamesBeforeAsking = 5;
    private const string StoreUrl = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";

    public static void Activate()
    {
        int count = ExtendedPlayerPrefs.GetInt("RateUsCount", 0) + 1;
        ExtendedPlayerPrefs.SetInt("RateUsCount", count);
        ExtendedPlayerPrefs.Flush();

        if (count == GamesBeforeAsking)
        {
            Cockpit.WillLeaveForActions();
            Application.OpenURL(StoreUrl);
        }
    }
}
