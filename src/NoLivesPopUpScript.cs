/*
 * Runs the out-of-lives popup. ShowNoLivesPopup picks one offer button, sets the refill price text
 * and opens the popup in its refill state. Lives come back through a free refill, a paid refill
 * bought via the PurchaseButtonScript on this object, a rewarded video, or an unlimited purchase.
 * Lives-manager events and the purchase handler both end in LivesAdded, which switches the popup
 * to its ready state with Play shown. All subscriptions follow OnEnable and OnDisable.
 */
using QUADETRA.Lives;
using QUADETRA.QUADETRAUtils;

using UnityEngine;
using UnityEngine.UI;
using QUADETRA.QUADETRACockpit;

public class NoLivesPopUpScript : MonoBehaviour
{
    public Image Heart;
    public Text Title;
    public Text RefillPriceText;
    public GameObject PopUp;
    public GameObject WatchVideoButton;
    public GameObject BuyUnlimitedButton;
    public GameObject BuyUnlimitedNoAddsButton;
    public GameObject RefillButton;
    public GameObject PlayButton;

    private LivesManager livesManager;
    private Animator myAnimator;
    /// <summary>
    /// Animator parameter hashes are computed once in Awake, so no trigger needs to hash its name
    /// again.
    /// </summary>
    private int animClosed;
    private int animOpen;
    private int animClose;
    private int animEmpty;
    private int animFull;

    // Use this for initialization
    void Awake()
    {
        myAnimator = GetComponent<Animator>();
        livesManager = LivesFactory.Get(LivesIdentifiers.Main);
        animClosed = Animator.StringToHash("Closed");
        animOpen = Animator.StringToHash("Open");
        animClose = Animator.StringToHash("Close");
        animEmpty = Animator.StringToHash("Empty");
        animFull = Animator.StringToHash("Full");
    }

    private void OnEnable()
    {
        PurchaseButtonScript.OnPurchaseCompletedEvent += OnPurchaseCompleted;
        RewardedVideoScript.RewardedVideoStarted += RewardedVideoStarted;
        RewardedVideoScript.RewardedVideoFinishedEvent += RewardedVideoFinished;


        // Both lives-manager events lead to LivesAdded, switching the popup to its ready state.
        livesManager.onLivesRefilled += LivesAdded;
        livesManager.onExtraLifeAdded += LivesAdded;
    }

    /// <summary>
    /// Grants a life only when the video reported a reward and the manager still allows an extra
    /// life.
    /// </summary>
    void RewardedVideoFinished(bool rewarded)
    {
        if(livesManager.CanAddExtraLife() && rewarded)
            livesManager.AddExtraLife();
    }

    /// <summary>
    /// Hides the video button whatever the started flag says.
    /// </summary>
    void RewardedVideoStarted(bool started)
    {
        WatchVideoButton.SetActive(false);
    }

    private void OnDisable()
    {
        PurchaseButtonScript.OnPurchaseCompletedEvent -= OnPurchaseCompleted;
        RewardedVideoScript.RewardedVideoStarted -= RewardedVideoStarted;
        RewardedVideoScript.RewardedVideoFinishedEvent -= RewardedVideoFinished;

        livesManager.onLivesRefilled -= LivesAdded;
        livesManager.onExtraLifeAdded -= LivesAdded;
    }

    /// <summary>
    /// Unlimited purchases disable the matching buy button and call LivesAdded directly, because
    /// PurchaseButtonScript stores them as a flag rather than changing the lives count.
    /// </summary>
    void OnPurchaseCompleted(IAPProductEnum arg1, bool arg2)
    {
        if (arg2)
        {
            if (arg1 == IAPProductEnum.UnlimitedLives ||
                arg1 == IAPProductEnum.UnlimitedLivesNoAds ||
                arg1 == IAPProductEnum.SpecialUnlimitedLivesNoAds)
            {
                if (arg1 == IAPProductEnum.UnlimitedLives)
                    BuyUnlimitedButton.GetComponent<Button>().interactable = false;
                else if (
                    arg1 == IAPProductEnum.UnlimitedLivesNoAds ||
                    arg1 == IAPProductEnum.SpecialUnlimitedLivesNoAds)
                {
                    BuyUnlimitedNoAddsButton.GetComponent<Button>().interactable = false;
                }

                LivesAdded();
            }
        }
    }


    public void ShowNoLivesPopup()
    {
        // Clears the Closed flag that HomeButtonPressed leaves true, before the Open trigger
        // fires.
        GetComponent<Animator>().SetBool(animClosed, false);

        // Offer priority: a ready video for an extra life wins even for ad-free players; otherwise
        // ad-free players see plain unlimited lives and all others see the no-ads bundle.
        if (livesManager.CanAddExtraLife() && SyncObject<AdsManager>.Instance.HasRewardedVideo())
        {
            WatchVideoButton.SetActive(true);
            BuyUnlimitedButton.SetActive(false);
            BuyUnlimitedNoAddsButton.SetActive(false);
        }
        else if (Cockpit.AdsFree)
        {
            WatchVideoButton.SetActive(false);
            BuyUnlimitedButton.SetActive(true);
            BuyUnlimitedNoAddsButton.SetActive(false);
        }
        else
        {
            WatchVideoButton.SetActive(false);
            BuyUnlimitedButton.SetActive(false);
            BuyUnlimitedNoAddsButton.SetActive(true);
        }

        if (livesManager.HasFreeRefills())
        {
            RefillPriceText.text = "Refill Lives: FREE";
        }
        else
        {
            RefillPriceText.text = "Refill Lives: $0.99";
        }

        Title.text = "Out of Lives";
        // Resets to the refill state, since LivesAdded leaves Play visible after a previous
        // showing.
        RefillButton.SetActive(true);
        PlayButton.SetActive(false);
        PopUp.SetActive(true);
        Heart.GetComponent<Animator>().SetTrigger(animEmpty);
        myAnimator.SetTrigger(animOpen);
    }

    public void RefillButtonPressed()
    {
        if (livesManager.HasFreeRefills())
        {
            // A free refill is used before any paid one.
            livesManager.ConsumeFreeRefill();
        }
        else
        {
            BuyRefill();
        }
    }

    void BuyRefill()
    {
        // Needs a PurchaseButtonScript on this same GameObject, whose Product decides what is
        // bought.
        GetComponent<PurchaseButtonScript>().ButtonClicked();
    }

    void LivesAdded()
    {
        Title.text = "Ready to go!";
        Heart.GetComponent<Animator>().SetTrigger(animFull);
        RefillButton.SetActive(false);
        PlayButton.SetActive(true);
    }

    public void PlayButtonPressed()
    {
        myAnimator.SetTrigger(animClose);
    }

    /// <summary>
    /// The Home and Play exits differ only in the Closed bool set before the Close trigger.
    /// </summary>
    public void HomeButtonPressed()
    {
        myAnimator.SetBool(animClosed, true);
        myAnimator.SetTrigger(animClose);
    }

    public void ClosePopup()
    {
        PopUp.SetActive(false);
    }
}
