/*
 * Toggles global audio between on and off, saves the level under SoundOn, and picks the visible
 * button at start.
 */
using QUADETRA.QUADETRAExtendedPlayerPrefs;

using UnityEngine;

public class MuteScript : MonoBehaviour
{
    public GameObject soundOnButton;
    public GameObject soundOffButton;
    void Start()
    {
        if (AudioListener.volume < 1)
        {
            soundOffButton.SetActive(false);
            soundOnButton.SetActive(true);
        }
        else
        {
            soundOffButton.SetActive(true);
            soundOnButton.SetActive(false);
        }
    }

    public void Mute()
    {
        // Flips 1 to 0 and 0 to 1; the saved value is what RewardedVideoScript restores after a
        // video.
        AudioListener.volume = 1 - AudioListener.volume;

        ExtendedPlayerPrefs.SetFloat("SoundOn",AudioListener.volume);
    }
}
