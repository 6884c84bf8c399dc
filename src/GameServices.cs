/*
 * Maps the leaderboard enum to its generated ID and reports the score through Unity's Social API,
 * passing the result on to an optional callback.
 */
using System;

using UnityEngine;

/// <summary>
/// Reports scores to the signed-in player's leaderboards.
/// </summary>
public class GameServices
{
    public void PostScore(long score, AndroidLeaderboards leaderboard, Action<bool> callback)
    {
        Social.ReportScore(score, LeaderboardId(leaderboard), success =>
        {
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    private static string LeaderboardId(AndroidLeaderboards leaderboard)
    {
        switch (leaderboard)
        {
            case AndroidLeaderboards.Main:
                return GPGSIds.leaderboard_soda_drops_leaderboard;
            default:
                // Any other enum value throws here, before a report is made.
                throw new ArgumentOutOfRangeException("leaderboard");
        }
    }
}
