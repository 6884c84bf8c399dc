using System;

/// <summary>
/// Rewarded-video events raised by AdsManager: started when the video shows, finished when it
/// closes (true when it was watched to the end).
/// </summary>
public static class AdsManagerEventHandler
{
    public static event Action<bool> RewardedVideoStartedEvent;
    public static event Action<bool> RewardedVideoFinishedWithRewardEvent;

    public static void OnRewardedVideoStarted(bool started)
    {
        if (RewardedVideoStartedEvent != null)
        {
            RewardedVideoStartedEvent(started);
        }
    }

    public static void OnRewardedVideoFinished(bool rewarded)
    {
        if (RewardedVideoFinishedWithRewardEvent != null)
        {
            RewardedVideoFinishedWithRewardEvent(rewarded);
        }
    }
}
