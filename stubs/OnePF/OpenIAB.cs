// Stand-in for the OnePF OpenIAB billing plug-in: unpaid, so a purchase fails and inventory and restore hold nothing,
// except skus a test adds with OpenIAB.AddTestPurchase. No store key is made or checked.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public class Options
    {
        public string[] prefferedStoreNames = new string[0];
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class Purchase
    {
        public Purchase(string sku)
        {
            Sku = sku;
        }

        public string Sku { get; private set; }
    }

    public class Inventory
    {
        readonly HashSet<string> skus;

        public Inventory(IEnumerable<string> skus)
        {
            this.skus = new HashSet<string>(skus);
        }

        public bool HasPurchase(string sku)
        {
            return skus.Contains(sku);
        }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action<string> restoreFailedEvent;

        internal static void BillingSupported()
        {
            billingSupportedEvent?.Invoke();
        }

        internal static void QueryInventorySucceeded(Inventory inventory)
        {
            queryInventorySucceededEvent?.Invoke(inventory);
        }

        internal static void PurchaseSucceeded(Purchase purchase)
        {
            purchaseSucceededEvent?.Invoke(purchase);
        }

        internal static void PurchaseFailed(int code, string error)
        {
            purchaseFailedEvent?.Invoke(code, error);
        }

        internal static void TransactionRestored(string sku)
        {
            transactionRestoredEvent?.Invoke(sku);
        }
    }

    public static class OpenIAB
    {
        static readonly HashSet<string> owned = new HashSet<string>();

        // For tests only: the store now owns this sku, so its purchase succeeds and inventory and restore hold it.
        public static void AddTestPurchase(string sku)
        {
            owned.Add(sku);
        }

        // For tests only: forget every sku added with AddTestPurchase.
        public static void ClearTestPurchases()
        {
            owned.Clear();
        }

        /// <summary>
        /// The mapping is dropped here, unlike OpenIAB, which records the store-specific sku for
        /// later calls.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        public static void init(Options options)
        {
            Console.WriteLine("[billing] init");
            // Billing is reported supported at once and the options, store keys included, are
            // ignored, unlike OpenIAB, which picks and binds a store.
            OpenIABEventManager.BillingSupported();
        }

        public static void queryInventory()
        {
            OpenIABEventManager.QueryInventorySucceeded(new Inventory(owned));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (owned.Contains(sku))
            {
                Console.WriteLine("[billing] purchase " + sku + ": bought");
                OpenIABEventManager.PurchaseSucceeded(new Purchase(sku));
            }
            else
            {
                Console.WriteLine("[billing] purchase " + sku + ": failed, not paid");
                OpenIABEventManager.PurchaseFailed(-1005, "not paid");
            }
        }

        public static void restoreTransactions()
        {
            Console.WriteLine("[billing] restore: " + owned.Count + " item(s)");
            foreach (string sku in new List<string>(owned))
            {
                OpenIABEventManager.TransactionRestored(sku);
            }
        }
    }
}
