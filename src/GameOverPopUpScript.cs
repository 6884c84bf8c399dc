/*
 * Fills in and shows the game over popup, choosing which share, video, purchase, refill and play
 * buttons appear based on the score, stored high score, lives, ad availability and the
 * unlimited-lives flag. Lives and purchase events are subscribed in OnEnable and removed in
 * OnDisable. When lives are added or an unlimited-lives product is bought, the refill button is
 * replaced by the play button. Unity runs Awake before OnEnable, so livesManager is set before it
 * is used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using QUADETRA.QUADETRAUtils;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.Lives;

public class GameOverPopUpScript : MonoBehaviour
{
    public Text ScoreLabel;

    public Text BestScoreLabel;

    public Text RefillPriceText;

    public GameObject GameOverCanvas;

    public GameObject NewBestSprite;

    public GameObject ShareButton;

    public GameObject WatchVideoButton;

    public GameObject BuyUnlimitedButton;

    public GameObject BuyUnlimitedNoAddsButton;

    public GameObject RefillButton;

    public GameObject PlayButton;

    public GameObject FridgeButton;

    public AudioSource HighScoreSFX;

    private LivesManager livesManager;

    bool unlimitedLives;
    int highScore;

    private void Awake()
    {
        this.livesManager = LivesFactory.Get(LivesIdentifiers.Main);
        this.unlimitedLives = ExtendedPlayerPrefs.GetBool("UnlimitedLives", false);
    }

    private void OnEnable()
    {
        PurchaseButtonScript.OnPurchaseCompletedEvent += this.OnPurchaseCompleted;
        RewardedVideoScript.RewardedVideoStarted += this.RewardedVideoStarted;
        RewardedVideoScript.RewardedVideoFinishedEvent += this.RewardedVideoFinished;

        // Both a refill and an extra life call LivesAdded, which replaces Refill with Play.
        this.livesManager.onLivesRefilled += LivesAdded;
        this.livesManager.onExtraLifeAdded += LivesAdded;
    }

    private void RewardedVideoFinished(bool rewarded)
    {
        // Only a rewarded video adds a life, and only while the manager still allows one. The
        // onExtraLifeAdded event then updates the buttons.
        if (this.livesManager.CanAddExtraLife() && rewarded)
        {
            this.livesManager.AddExtraLife();
        }
    }

    private void RewardedVideoStarted(bool started)
    {
        // Hides the button as soon as a video starts, so it cannot be started twice.
        this.WatchVideoButton.SetActive(false);
    }

    private void OnDisable()
    {
        PurchaseButtonScript.OnPurchaseCompletedEvent -= this.OnPurchaseCompleted;
        RewardedVideoScript.RewardedVideoStarted -= this.RewardedVideoStarted;
        RewardedVideoScript.RewardedVideoFinishedEvent -= this.RewardedVideoFinished;

        this.livesManager.onLivesRefilled -= LivesAdded;
        this.livesManager.onExtraLifeAdded -= LivesAdded;
    }

    public void ShowGameOverPopup(int score)
    {
        this.highScore = ExtendedPlayerPrefs.GetInt("HighScore", 0);

        this.BestScoreLabel.text = this.highScore.ToString();
        this.ScoreLabel.text = score.ToString();

        // && binds tighter than ||, so this reads (new best or tie with a positive score) or
        // unlimited lives. For example, best 500 and score 500 counts as a new best, while best 0
        // and score 0 does not. The later branches are checked in order: a rewarded video for an
        // extra life, then the unlimited purchase when ads are already off, otherwise the
        // unlimited no-ads purchase. At most one of these three offers is shown.
        if (this.highScore <= score && score > 0 || unlimitedLives)
        {
            if (this.highScore <= score && score > 0)
            {
                this.NewBestSprite.SetActive(true);
                this.HighScoreSFX.Play();
            }

            this.ShareButton.SetActive(true);

            this.WatchVideoButton.SetActive(false);
            this.BuyUnlimitedButton.SetActive(false);
            this.BuyUnlimitedNoAddsButton.SetActive(false);
        }
        else if (this.livesManager.CanAddExtraLife() && SyncObject<AdsManager>.Instance.HasRewardedVideo())
        {
            this.ShareButton.SetActive(false);

            this.WatchVideoButton.SetActive(true);
            this.BuyUnlimitedButton.SetActive(false);
            this.BuyUnlimitedNoAddsButton.SetActive(false);
        }
        else if (Cockpit.AdsFree)
        {
            this.ShareButton.SetActive(false);

            this.WatchVideoButton.SetActive(false);
            this.BuyUnlimitedButton.SetActive(true);
            this.BuyUnlimitedNoAddsButton.SetActive(false);
        }
        else
        {
            this.ShareButton.SetActive(false);

            this.WatchVideoButton.SetActive(false);
            this.BuyUnlimitedButton.SetActive(false);
            this.BuyUnlimitedNoAddsButton.SetActive(true);
        }

        // Play replaces Refill when a life can be consumed or lives are unlimited. Otherwise
        // Refill shows whether the refill is free or paid.
        if(this.livesManager.CanConsumeLives() || unlimitedLives)
        {
            this.RefillButton.SetActive(false);
            this.PlayButton.SetActive(true);
        }
        else
        {
            this.RefillButton.SetActive(true);
            this.PlayButton.SetActive(false);

            if(this.livesManager.HasFreeRefills())
            {
                this.RefillPriceText.text = "Refill Lives: FREE";
            }
            else
            {
                this.RefillPriceText.text = "Refill Lives: $0.99";
            }
        }

        // Only switches the fridge button on; it is never switched off here.
        if(GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>().isNewCanAvailable())
            this.FridgeButton.SetActive(true);

        this.GameOverCanvas.SetActive(true);

        // With unlimited lives, the lives display moves to a fixed position, the same one used
        // after an unlimited purchase.
        if(unlimitedLives)
        {
            GameObject.FindGameObjectWithTag("LivesView").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
        }
    }

    private void OnPurchaseCompleted(IAPProductEnum arg1, bool arg2)
    {
        if (arg2)
        {
            // Handles only successful unlimited-lives purchases. The button for the bought product
            // is disabled, the flag is re-read from prefs, and the screen changes as if lives had
            // been added.
            if (arg1 == IAPProductEnum.UnlimitedLives || arg1 == IAPProductEnum.UnlimitedLivesNoAds || arg1 == IAPProductEnum.SpecialUnlimitedLivesNoAds)
            {
                if(arg1 == IAPProductEnum.UnlimitedLives)
                {
                    BuyUnlimitedButton.GetComponent<Button>().interactable = false;
                }
                else if(arg1 == IAPProductEnum.UnlimitedLivesNoAds || arg1 == IAPProductEnum.SpecialUnlimitedLivesNoAds)
                {
                    BuyUnlimitedNoAddsButton.GetComponent<Button>().interactable = false;
                }

                unlimitedLives = ExtendedPlayerPrefs.GetBool("UnlimitedLives", false);
                GameObject.FindGameObjectWithTag("LivesView").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);

                LivesAdded();
            }
        }
    }

    public void RefillButtonPressed()
    {
        // A free refill is consumed directly. Otherwise the PurchaseButtonScript on this object is
        // clicked, and a completed refill arrives later through onLivesRefilled.
        if(this.livesManager.HasFreeRefills())
        {
            this.livesManager.ConsumeFreeRefill();
        }
        else
        {
            this.BuyRefill();
        }
    }

    private void BuyRefill()
    {
        this.GetComponent<PurchaseButtonScript>().ButtonClicked();
    }

    private void LivesAdded()
    {
        this.RefillButton.SetActive(false);
        this.PlayButton.SetActive(true);
    }

    public void PlayButtonPressed()
    {
        // Costs one life unless lives are unlimited, then shows an interstitial before the
        // gameplay scene loads.
        if(!unlimitedLives)
        {
            this.livesManager.ConsumeLives(1);
        }
        SyncObject<AdsManager>.Instance.ShowInterstitial(POPs.G);
        SceneManager.LoadScene("GamePlayScene");
    }

    public void HomeButtonPressed()
    {
        SceneManager.LoadScene("MainMenuScene");
    }
}
