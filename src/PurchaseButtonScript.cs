/*
 * Buys the configured Product. A click shows PleaseWait, notifies Cockpit and starts IAP.Purchase.
 * The callback applies the product's effect on success, raises the static completion event with
 * the result for menu, popup and shop listeners, then hides PleaseWait.
 */
using System;

using QUADETRA.Lives;
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.POAIAP;

using UnityEngine;

public class PurchaseButtonScript : BaseInternetButtonScript
{
    public static event Action<IAPProductEnum, bool> OnPurchaseCompletedEvent;
    public IAPProductEnum Product;
    public GameObject PleaseWait;

    protected override void ButtonClickAction()
    {
        PleaseWait.SetActive(true);

        Cockpit.WillLeaveForActions();

        IAP.Purchase(Product, success =>
        {
            if (success)
            {
                // Effects are applied before listeners are notified, so handlers such as
                // ShopScript.RefreshShop read the updated ad-free and UnlimitedLives state.
                OnProductPurchased(Product);
            }

            if (OnPurchaseCompletedEvent != null)
            {
                OnPurchaseCompletedEvent(Product, success);
            }
			
			PleaseWait.SetActive(false);
		});
    }

    /// <summary>
    /// RefillLives refills the Main lives, and the two no-ads bundles grant both ad-free status and
    /// unlimited lives.
    /// </summary>
    private void OnProductPurchased(IAPProductEnum obj)
    {
        if (obj == IAPProductEnum.RemoveAds)
        {
            Cockpit.AdsFreeAcquired();
        }

        if (obj == IAPProductEnum.RefillLives)
        {
            LivesFactory.Get(LivesIdentifiers.Main).RefillLives();
        }

        if (obj == IAPProductEnum.UnlimitedLives)
        {
            ExtendedPlayerPrefs.SetBool("UnlimitedLives", true);
            ExtendedPlayerPrefs.Flush();
        }

        if (obj == IAPProductEnum.SpecialUnlimitedLivesNoAds ||
            obj == IAPProductEnum.UnlimitedLivesNoAds)
        {
            Cockpit.AdsFreeAcquired();

            ExtendedPlayerPrefs.SetBool("UnlimitedLives", true);
            ExtendedPlayerPrefs.Flush();
        }
    }
}
