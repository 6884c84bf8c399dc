/*
 * Relays rewarded-video start and finish events from AdsManagerEventHandler to its own static
 * events, muting audio while a video plays. ButtonClicked shows a video when the ads manager has
 * one, and otherwise shows a no-videos dialog.
 */
using System;

using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRANative;
using QUADETRA.QUADETRAUtils;

using UnityEngine;

public class RewardedVideoScript : MonoBehaviour
{
    public static event Action<bool> RewardedVideoStarted;
    public static event Action<bool> RewardedVideoFinishedEvent;

    private AdsManager adsManager;
    private string location = "default";


    private void OnEnable()
    {
        // The ads manager is fetched in OnEnable, so ButtonClicked relies on the component having
        // been enabled first.
        adsManager = SyncObject<AdsManager>.Instance;

        AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent += VideoFinished;
        AdsManagerEventHandler.RewardedVideoStartedEvent += VideoStarted;
    }

    private void OnDisable()
    {
        AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent -= VideoFinished;
        AdsManagerEventHandler.RewardedVideoStartedEvent -= VideoStarted;
    }

    public void ButtonClicked(string newLocation)
    {
        location = newLocation;

        if (adsManager.HasRewardedVideo())
        {
            adsManager.ShowRewardedVideo();

        }
        else
        {
            Cockpit.WillLeaveForActions();
            SingletonGO<DialogManager>.Instance.Message("Soda Drops", "No videos available, please try again later.", "OK");
        }
    }

    private void VideoFinished(bool rewarded)
    {
        // Restores the volume MuteScript saved under SoundOn, with 1 as the fallback, so a muted
        // player stays muted after the video.
        AudioListener.volume = ExtendedPlayerPrefs.GetFloat("SoundOn", 1);
        if (RewardedVideoFinishedEvent != null)
        {
            RewardedVideoFinishedEvent(rewarded);
        }
    }

    private void VideoStarted(bool started)
    {
        if (started)
        {
            // Mutes only on an actual start, but the start event is relayed either way.
            AudioListener.volume = 0;
        }

        if (RewardedVideoStarted != null)
        {
            RewardedVideoStarted(started);
        }
    }
}
