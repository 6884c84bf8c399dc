/*
 * Runs a game over screen driven by an Animator. On Start it shows the current and best scores,
 * plays a new-record effect when earned, picks the Ads or NoAds animation and calls
 * RateUs.Activate. Remove-ads purchase and restore events are subscribed while the object is
 * enabled. A click shows a wait overlay and disables the button; success plays AdsRemoved, while
 * failure hides the overlay and re-enables the button. Play and Home load their scenes
 * asynchronously.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAUtils;

public class GameOverScript : MonoBehaviour
{
    private CanManager canManager;

    private Animator _goAnimator;

    public GameObject _peaseWaitImage;

    public string googleRateUsUrl;

    public string iosRateUsUrl;

    private void Awake()
    {
        this.canManager = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>();
        // Saves the can data as soon as the screen exists.
        this.canManager.SaveUserData();

        this._goAnimator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        RestoreIAPButtonScript.OnProductRestored += this.OnProductRestored;
        RemoveAdsButtonScript.OnRemoveAdsPurchased += this.RemoveAdsPurchaseFinished;
        RemoveAdsButtonScript.OnRemoveAdsButtonClicked += this.ActivatePleaseWait;
    }

    private void OnProductRestored(string obj)
    {
        // Only a restore of the sdremoveads product removes ads; any other restored product is
        // ignored.
        if (obj.Equals("sdremoveads"))
        {
            this.RemoveAds();          
        }
    }

    private void RemoveAdsPurchaseFinished(bool success)
    {
        if (success)
        {
            this.RemoveAds();
        }
        else
        {
            this.purchaseFailed();
        }
    }

    private void ActivatePleaseWait()
    {
        // The overlay stays up and the button stays disabled until the purchase succeeds or
        // purchaseFailed re-enables it.
        this.setPleaseWaitToActive(true);
        GameObject.Find("RemoveAdsButton").GetComponent<Button>().enabled = false;
    }

    void Start()
    {
        int highScore = ExtendedPlayerPrefs.GetInt("HighScore", 0);
        int gameScore = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().gameScore;

        //update UI
        GameObject.Find("HighScoreLabel").GetComponent<Text>().text = highScore.ToString();
        GameObject.Find("ScoreLabel").GetComponent<Text>().text = gameScore.ToString();

        // Requires a stored best above zero. For example, best 800 and score 800 plays the effect,
        // but a first game with best 0 does not.
        if (gameScore >= highScore && highScore > 0)
        {
            GameObject.Find("NewRecordSprite").GetComponent<Animator>().SetTrigger("NewRecord");
            GameObject.Find("NewRecordSprite").GetComponent<AudioSource>().Play();
        }

        // Picks which ad layout the Animator shows.
        if(Cockpit.AdsFree)
        {
            this._goAnimator.SetTrigger("NoAds");
        }
        else
        {
            this._goAnimator.SetTrigger("Ads");
        }

        RateUs.Activate();
    }


    private void RemoveAds()
    {
        // The button is not re-enabled here, because the AdsRemoved animation takes over the
        // layout.
        this.setPleaseWaitToActive(false);
        this._goAnimator.SetTrigger("AdsRemoved");
    }

    private void purchaseFailed()
    {
        this.setPleaseWaitToActive(false);
        GameObject.Find("RemoveAdsButton").GetComponent<Button>().enabled = true;
    }

    public void PlayPressed()
    {
        // The interstitial is requested before the scene load starts. Test mode goes to its own
        // scene.
        SyncObject<AdsManager>.Instance.ShowInterstitial(POPs.G);
        if (GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().testMode)
        {
            SceneManager.LoadSceneAsync("TestModeScene");
        }
        else
        {
            SceneManager.LoadSceneAsync("GamePlayScene");
        }
    }

    public void HomePressed()
    {
        SceneManager.LoadSceneAsync("MainMenuScene");
    }

    public void setPleaseWaitToActive(bool active)
    {
        this._peaseWaitImage.SetActive(active);
    }

    void OnDisable()
    {
        RestoreIAPButtonScript.OnProductRestored -= this.OnProductRestored;
        RemoveAdsButtonScript.OnRemoveAdsPurchased -= this.RemoveAdsPurchaseFinished;
        RemoveAdsButtonScript.OnRemoveAdsButtonClicked -= this.ActivatePleaseWait;
    }
}
