/*
 * Wraps the billing library's purchase and restore calls. The static constructor subscribes to its
 * events once, on first use of IAP. Purchase stores the pending store id and callback. A success
 * event for that id, or any failure event, calls the callback once and then clears both. A later
 * Purchase replaces whatever is pending.
 */
using System;
using OnePF;

namespace QUADETRA.POAIAP
{
    /// <summary>
    /// Purchases and restores through the OnePF billing library. One purchase is awaited at a time;
    /// each restored product's store id goes to the latest restore callback.
    /// </summary>
    public static class IAP
    {
        private static string pendingSku;
        private static Action<bool> pendingPurchase;
        private static Action<string> restoreCallback;

        static IAP()
        {
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
            OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
        }

        public static void Purchase(IAPProductEnum product, Action<bool> callback)
        {
            pendingSku = StoreId(product);
            pendingPurchase = callback;
            // The second argument, the payload, is passed as an empty string.
            OpenIAB.purchaseProduct(pendingSku, string.Empty);
        }

        public static void RestoreIAP(Action<string> callback)
        {
            restoreCallback = callback;
            OpenIAB.restoreTransactions();
        }

        private static string StoreId(IAPProductEnum product)
        {
            switch (product)
            {
                case IAPProductEnum.RemoveAds:
                    return "sdremoveads";
                case IAPProductEnum.RefillLives:
                    return "sdr_refilllives";
                case IAPProductEnum.UnlimitedLives:
                    return "sdr_unlimited";
                case IAPProductEnum.UnlimitedLivesNoAds:
                    return "sdr_unlimitednoads";
                default:
                    // Any enum value not listed above maps to this last id.
                    return "sdr_specialunlimitednoads";
            }
        }

        private static void OnPurchaseSucceeded(Purchase purchase)
        {
            // A success for a different id is ignored, and the pending purchase stays open.
            if (pendingPurchase != null && purchase.Sku == pendingSku)
                Finish(true);
        }

        private static void OnPurchaseFailed(int code, string message)
        {
            // A failure carries no id, so any failure ends whatever purchase is pending.
            if (pendingPurchase != null)
                Finish(false);
        }

        private static void Finish(bool success)
        {
            // State is cleared before the callback runs, so the callback can start a new Purchase
            // without that purchase being wiped.
            Action<bool> callback = pendingPurchase;
            pendingPurchase = null;
            pendingSku = null;
            callback(success);
        }

        private static void OnTransactionRestored(string sku)
        {
            // Only the latest restore callback is kept, and it is called once for each restored
            // id.
            if (restoreCallback != null)
                restoreCallback(sku);
        }
    }
}
