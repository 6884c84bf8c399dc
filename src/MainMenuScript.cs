/*
 * Drives the main menu screen. Awake fetches the Main lives manager and shows the banner, while
 * OnEnable and OnDisable attach and detach handlers on static purchase, restore and remove-ads
 * events. Start fills the high score, lifts the lives view when unlimited lives are stored, and
 * requests a restore whose product ids flow into OnProductRestored. PlayPressed spends a life
 * unless lives are unlimited, then loads the test or gameplay scene.
 */
using QUADETRA.Lives;
using QUADETRA.QUADETRANative;
using QUADETRA.QUADETRAUtils;

using System;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRACockpit;

using QUADETRA.POAIAP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    /// <summary>
    /// Overlay shown when the remove-ads button is clicked and hidden when that purchase reports
    /// either success or failure.
    /// </summary>
    public GameObject _peaseWaitImage;
    public GameObject shop;

    private LivesManager livesManager;
    private Animator _mmAnimator;

    private void Awake()
    {
        livesManager = LivesFactory.Get(LivesIdentifiers.Main);
        _mmAnimator = GetComponent<Animator>();
        SyncObject<AdsManager>.Instance.ShowBanner();
    }

    private void OnEnable()
    {
        // These events are static, so the handlers must be removed in OnDisable or a disabled or
        // destroyed menu would keep receiving them.
        PurchaseButtonScript.OnPurchaseCompletedEvent += OnPurchaseCompleted;
        RestoreIAPButtonScript.OnProductRestored += OnProductRestored;
        RemoveAdsButtonScript.OnRemoveAdsPurchased += RemoveAdsPurchaseFinished;
        RemoveAdsButtonScript.OnRemoveAdsButtonClicked += ActivatePleaseWait;
    }

    /// <summary>
    /// Only a successful purchase of one of the three unlimited-lives products moves the lives
    /// view; refills and remove-ads are ignored here.
    /// </summary>
    private void OnPurchaseCompleted(IAPProductEnum arg1, bool arg2)
    {
        if (arg2)
        {
            if (arg1 == IAPProductEnum.UnlimitedLives ||
                arg1 == IAPProductEnum.UnlimitedLivesNoAds ||
                arg1 == IAPProductEnum.SpecialUnlimitedLivesNoAds)
            {
                GameObject.FindGameObjectWithTag("LivesView").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
            }
        }
    }

    /// <summary>
    /// Matches store product id strings in independent checks, so an unknown id changes nothing
    /// except the shop refresh below. The no-ads bundles set both the ad-free state and the
    /// UnlimitedLives flag.
    /// </summary>
    void OnProductRestored(string obj)
    {
        if (obj.Equals("sdremoveads"))
        {
            Cockpit.AdsFreeAcquired();
        }

        if (obj.Equals("sdr_refilllives"))
        {
            livesManager.RefillLives();
        }

        if (obj.Equals("sdr_unlimited"))
        {
            ExtendedPlayerPrefs.SetBool("UnlimitedLives", true);
            ExtendedPlayerPrefs.Flush();
            GameObject.FindGameObjectWithTag("LivesView").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
        }

        if (obj.Equals("sdr_unlimitednoads") || obj.Equals("sdr_specialunlimitednoads"))
        {
            Cockpit.AdsFreeAcquired();
            ExtendedPlayerPrefs.SetBool("UnlimitedLives", true);
            ExtendedPlayerPrefs.Flush();

            GameObject.FindGameObjectWithTag("LivesView").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
        }

        // ShopScript.RefreshShop also runs in its OnEnable, so an inactive shop picks up the new
        // state when it is opened.
        if (shop.activeSelf)
        {
            shop.GetComponent<ShopScript>().RefreshShop();
        }
    }

    void RemoveAdsPurchaseFinished(bool success)
    {
        if (success)
        {
            RemoveAds();
        }
        else
        {
            purchaseFailed();
        }
    }

    void ActivatePleaseWait()
    {
        setPleaseWaitToActive(true);
    }


    //Use this for initialization
    void Start()
    {
        GameObject.Find("HighScoreLabel").GetComponent<Text>().text = ExtendedPlayerPrefs.GetInt("HighScore", 0).ToString();

        // Uses the same offset as the purchase and restore handlers, so the layout matches however
        // unlimited lives were obtained.
        if (ExtendedPlayerPrefs.GetBool("UnlimitedLives", false))
        {
            GameObject.FindGameObjectWithTag("LivesView").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
        }

        _mmAnimator.SetTrigger("Ads");
        // Each restored product id is routed through OnProductRestored, so restored items get the
        // same effects as those from RestoreIAPButtonScript's event.
        IAP.RestoreIAP(productId => OnProductRestored(productId));
    }

    void RemoveAds()
    {
        setPleaseWaitToActive(false);
    }

    void purchaseFailed()
    {
        setPleaseWaitToActive(false);
    }

    //HANDLE BUTTON PRESS
    public void ShopButtonClicked()
    {
        shop.SetActive(true);
    }


    //PLAY BUTTON PRESSED
    public void PlayPressed()
    {
        // A life is spent before the scene load starts; when UnlimitedLives is stored, none is
        // taken.
        if (!ExtendedPlayerPrefs.GetBool("UnlimitedLives", false))
        {
            livesManager.ConsumeLives(1);
        }
        //Start play sequence
        if (GameObject.FindGameObjectWithTag("GameScripts").GetComponent<GamePlayData>().testMode)
        {
            SceneManager.LoadSceneAsync("TestModeScene");
        }
        else
        {
            SceneManager.LoadSceneAsync("GamePlayScene");
        }
    }

    public void setPleaseWaitToActive(bool active)
    {
        _peaseWaitImage.SetActive(active);
    }


    private void OnDisable()
    {
        PurchaseButtonScript.OnPurchaseCompletedEvent -= OnPurchaseCompleted;
        RestoreIAPButtonScript.OnProductRestored -= OnProductRestored;
        RemoveAdsButtonScript.OnRemoveAdsPurchased -= RemoveAdsPurchaseFinished;
        RemoveAdsButtonScript.OnRemoveAdsButtonClicked -= ActivatePleaseWait;
    }
}
