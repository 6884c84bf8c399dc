/*
 * Sells and restores a single remove-ads product through OpenIAB. Awake subscribes to billing
 * events before Start maps the product id to both stores and initialises billing, so callbacks
 * from initialisation are not missed. Billing support triggers an inventory query. An owned,
 * purchased or restored remove-ads item calls removeAds, which notifies Cockpit and raises
 * adsRemovedEvent, while purchase or restore failures raise purchaseFailedEvent.
 */
using System;
using UnityEngine;
using OnePF;
using QUADETRA.QUADETRACockpit;

public class OpenIABManager : MonoBehaviour
{
		public string googlePlayStoreKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		public string removeAdsProductId = "sdremoveads";

		OnePF.Options options;

		public static event Action adsRemovedEvent;
		public static event Action purchaseFailedEvent;

		void Awake()
		{
				OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
				OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
				OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
				OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
				OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
				OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
				OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
				OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
				OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
				OpenIABEventManager.restoreFailedEvent += OnTransactionRestoreFailedEvent;
		}
		
		void Start()
		{
				// The same id serves as both the store SKU and the mapped name on each store, so
				// store items must carry this exact id.
				OpenIAB.mapSku (removeAdsProductId, OpenIAB_iOS.STORE, removeAdsProductId);
				OpenIAB.mapSku (removeAdsProductId, OpenIAB_Android.STORE_GOOGLE, removeAdsProductId);

				options = new OnePF.Options();
				options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE};
				options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
				options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

				// The public key is registered only for Google Play, keyed by its store name.
				options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googlePlayStoreKey);

				OpenIAB.init(options);
		}

		private void OnBillingSupportedEvent()
		{
				OpenIAB.queryInventory();
		}

		private void OnBillingNotSupportedEvent(string error)
		{
				Debug.Log(error);
		}

		public void restorePurchases()
		{
				OpenIAB.restoreTransactions();
		}

		private void OnTransactionRestoreFailedEvent(string item)
		{
				NotPurchased();
		}
	
		private void OnTransactionRestoredEvent(string item)
		{
				// Restored items with any other id are ignored without raising either event.
				if(item.Equals(removeAdsProductId))
				{
						removeAds();
				}
		}

		private void OnQueryInventorySucceededEvent(Inventory json)
		{
				if(json.HasPurchase(removeAdsProductId))
				{
						removeAds();
		        }
		}

		public void PurchaseRemoveAdds()
		{
				OpenIAB.purchaseProduct(removeAdsProductId, string.Empty);
		}
	
		private void OnQueryInventoryFailedEvent(string error)
		{				
		}

		private void OnPurchaseSucceededEvent(OnePF.Purchase empty)
		{
				if(empty.Sku.Equals(removeAdsProductId))
				{
						removeAds();
				}
		}

		/// <summary>
		/// Every purchase failure, whatever its code, is reported the same way as a failed restore.
		/// </summary>
		private void OnPurchaseFailedEvent(int num, string empty)
		{
				NotPurchased();
		}

		private void OnConsumeSucceededEvent(OnePF.Purchase success)
		{
		}

		private void OnConsumeFailedEvent(string empty)
		{
		}

		private void removeAds()
		{
				// This may run several times in one session, since the inventory, purchase and
				// restore callbacks each call it for the same product.
				Cockpit.AdsFreeAcquired();

				if(OpenIABManager.adsRemovedEvent != null)
				{
						OpenIABManager.adsRemovedEvent();
				}
		}

		private void NotPurchased()
		{
				if(OpenIABManager.purchaseFailedEvent != null)
				{
						OpenIABManager.purchaseFailedEvent();
				}
		}

}
