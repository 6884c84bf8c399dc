/*
 * Keeps the shop buttons in step with what the player owns. RefreshShop runs when the shop is
 * enabled and after purchase or remove-ads events, reading Cockpit.AdsFree and the stored
 * UnlimitedLives flag.
 */
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRAUtils;

using UnityEngine;
using UnityEngine.UI;

public class ShopScript : MonoBehaviour
{
    public GameObject RestoreButton;

    public GameObject RemoveAdsButton;

    public GameObject UnlimitedButton;

    public GameObject UnlimitedNoAdsButton;

    void OnEnable()
    {
        // Handlers on static events are added here and removed in OnDisable, so only an active
        // shop reacts.
        PurchaseButtonScript.OnPurchaseCompletedEvent += OnPurchaseCompleted;
        RemoveAdsButtonScript.OnRemoveAdsPurchased += OnRemoveAdsPurchased;

        RefreshShop();
    }

    void OnRemoveAdsPurchased(bool obj)
    {
        RefreshShop();
    }

    void OnPurchaseCompleted(IAPProductEnum arg1, bool arg2)
    {
        RefreshShop();
    }

    public void CloseShop()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        PurchaseButtonScript.OnPurchaseCompletedEvent -= OnPurchaseCompleted;
        RemoveAdsButtonScript.OnRemoveAdsPurchased -= OnRemoveAdsPurchased;
    }

    public void RefreshShop()
    {
        bool someBeenPurchased = false;

        // Owning both disables all three buttons but leaves someBeenPurchased false, so the bundle
        // stays visible and Restore sits at -731.
        if (Cockpit.AdsFree && ExtendedPlayerPrefs.GetBool("UnlimitedLives", false))
        {
            // interactable is only ever cleared in this method, never set back to true.
            RemoveAdsButton.GetComponent<Button>().interactable = false;
            UnlimitedButton.GetComponent<Button>().interactable = false;
            UnlimitedNoAdsButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            // Owning just one entitlement disables its button and hides the combined no-ads
            // bundle, moving Restore up to -281.
            if (Cockpit.AdsFree)
            {
                RemoveAdsButton.GetComponent<Button>().interactable = false;
                someBeenPurchased = true;
            }

            if (ExtendedPlayerPrefs.GetBool("UnlimitedLives", false))
            {
                UnlimitedButton.GetComponent<Button>().interactable = false;
                someBeenPurchased = true;
            }
        }

        if (someBeenPurchased)
        {
            UnlimitedNoAdsButton.SetActive(false);
            RestoreButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -281);
        }
        else
        {
            UnlimitedNoAdsButton.SetActive(true);
            RestoreButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -731);
        }
    }
}
