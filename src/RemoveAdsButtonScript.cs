/*
 * Runs once the base class finds the device online. It raises the click event, marks the app as
 * left on purpose and starts the remove-ads purchase. It stores the ad-free flag on success and
 * reports the outcome either way.
 */
using System;

using QUADETRA.QUADETRACockpit;
using QUADETRA.POAIAP;

/// <summary>
/// The shop's remove-ads button: buys the product and records the ad-free state.
/// </summary>
public class RemoveAdsButtonScript : BaseInternetButtonScript
{
    public static event Action OnRemoveAdsButtonClicked;
    public static event Action<bool> OnRemoveAdsPurchased;

    protected override void ButtonClickAction()
    {
        if (OnRemoveAdsButtonClicked != null)
        {
            OnRemoveAdsButtonClicked();
        }

        // Marked before the purchase starts, so coming back from the billing flow shows no
        // interstitial.
        Cockpit.WillLeaveForActions();

        IAP.Purchase(IAPProductEnum.RemoveAds, success =>
        {
            if (success)
            {
                // The flag is saved and flushed before subscribers hear of the purchase.
                Cockpit.AdsFreeAcquired();
            }

            if (OnRemoveAdsPurchased != null)
            {
                OnRemoveAdsPurchased(success);
            }
        });
    }
}
