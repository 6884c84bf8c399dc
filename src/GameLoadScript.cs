/*
 * Runs the loading screen. Awake caps the frame rate, migrates old saved values once, restores the
 * audio volume, plays a rotating tutorial message and subscribes to Cockpit's progress and
 * initialization events. Each progress report retargets the loading bar's width, and Update
 * animates it; reaching 50% plays a second tutorial message. When Cockpit reports it is
 * initialized, an interstitial is requested and the main menu scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRAUtils;
using QUADETRA.QUADETRACockpit;

public class GameLoadScript : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;

        // Runs before anything reads saved values, so migrated values such as HighScore are
        // already in place.
        this.TransferPlayerPrefs();

        AudioListener.volume = ExtendedPlayerPrefs.GetFloat("SoundOn", AudioListener.volume);
        Cockpit.OnInitialized += Cockpit_OnInitialized;
        Cockpit.OnProgress += Cockpit_OnProgress;
        // Both handlers are subscribed before Cockpit.Instance is accessed; the discard keeps only
        // that access.
        _ = Cockpit.Instance;
        // Both sizes have zero width, so the bar starts empty at its current height.
        this.startSize = new Vector3(0, this.loadingBar.sizeDelta.y);
        this.endSize = new Vector3(0, this.loadingBar.sizeDelta.y);
        this.PlayTutMessage();
    }

    private void PlayTutMessage()
    {
        // Cycles through triggers Tut1 to Tut6. A stored 6 plays Tut6 and then wraps the counter
        // to 1. Two calls per load move it forward by two.
        int tutorialMessage = ExtendedPlayerPrefs.GetInt("Tutorial", 1);
        GetComponent<Animator>().SetTrigger("Tut" + tutorialMessage);
        tutorialMessage++;
        if(tutorialMessage > 6) {tutorialMessage = 1;}
        ExtendedPlayerPrefs.SetInt("Tutorial", tutorialMessage);
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    void Cockpit_OnProgress(int percent, string text)
    {
        this.lerpTime = 0;
        this.startSize = this.loadingBar.sizeDelta;
        // Width is the percent of 725. For example, 40 gives 290, and the height is kept. The
        // animation starts from the current width, so a new report mid-animation continues
        // smoothly.
        this.endSize = new Vector3((((float)percent) / 100) * LOADING_BAR_SIZE, this.loadingBar.sizeDelta.y);

        // The secondMsgShown flag limits this to one extra message per load.
        if(percent >= 50 && !this.secondMsgShown)
        {
            this.secondMsgShown = true;
            this.PlayTutMessage();
        }
    }

    private void Cockpit_OnInitialized()
    {
        SyncObject<AdsManager>.Instance.ShowInterstitial(POPs.L);
        SceneManager.LoadScene("MainMenuScene");
    }

    private void TransferPlayerPrefs()
    {
        // One-time migration, guarded by the TransferedPrefs flag. The AdsFree value is not
        // copied; it is passed to Cockpit.AdsFreeAcquired when it equals 1. Flush persists the
        // copied values.
        if(!ExtendedPlayerPrefs.GetBool("TransferedPrefs", false))
        {
            ExtendedPlayerPrefs.SetInt("HighScore", SecurePlayerPrefs.GetInt("HighScore", 0, "SECURE_PREFS_KEY"));

            if(SecurePlayerPrefs.GetInt("AdsFree", 0, "SECURE_PREFS_KEY") == 1)
            {
                Cockpit.AdsFreeAcquired();
            }

            ExtendedPlayerPrefs.SetInt("FacebookGameCounter", SecurePlayerPrefs.GetInt("FacebookGameCounter", 0, "SECURE_PREFS_KEY"));
            ExtendedPlayerPrefs.SetInt("LastFacebookHighScore", SecurePlayerPrefs.GetInt("LastFacebookHighScore", 0, "SECURE_PREFS_KEY"));

            ExtendedPlayerPrefs.SetInt("TutorialWatched", SecurePlayerPrefs.GetInt("TutorialWatched", 0, "SECURE_PREFS_KEY"));
            ExtendedPlayerPrefs.SetInt("numOfLaunches", SecurePlayerPrefs.GetInt("numOfLaunches", 0, "SECURE_PREFS_KEY"));

            ExtendedPlayerPrefs.SetBool("TransferedPrefs", true);
            ExtendedPlayerPrefs.Flush();
        }
    }

    private void Update()
    {
        if (lerpTime < 1)
        {
            // Uses unscaled time, so a full animation step takes about an eighth of a second, even
            // when the time scale is changed.
            lerpTime += Time.unscaledDeltaTime * 8;

            this.loadingBar.sizeDelta = Vector3.Lerp(this.startSize, this.endSize, lerpTime);
        }
    }

    const float LOADING_BAR_SIZE = 725f;

    [SerializeField] private RectTransform loadingBar;

    private Vector2 startSize;
    private Vector2 endSize;
    private bool secondMsgShown;
    private float lerpTime = 1;
}
