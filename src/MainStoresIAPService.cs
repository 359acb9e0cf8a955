/*
 * Connects OpenIAB billing to the CSIAPService base class. RequestIAPData subscribes the handlers
 * below to OpenIAB events, maps every SKU in IAPManager.SKUS to the Google store and initializes
 * OpenIAB. When billing is reported supported, the inventory is queried. That result becomes
 * PopIAPData price entries for OnIAPDataRecieved and a list of owned SKUs for OnRestoreComplete.
 * Consumable purchases are consumed first, so their success is reported from the consume event
 * rather than the purchase event.
 */
using UnityEngine;
using System.Collections.Generic;

class MainStoresIAPService : CSIAPService {
public MainStoresIAPService()
{
	
}

	public override void RequestIAPData(List<string> iapSKUs){
		// Handlers are attached before init is called so that events raised during initialization,
		// such as billing-supported, are not missed.
		OpenIABEventManager.billingSupportedEvent += HandleBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += HandleBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += HandleQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += HandleQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += HandlePurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += HandlePurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += HandleConsumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += HandleConsumePurchaseFailedEvent;
		
		// Each SKU listed in IAPManager.SKUS is mapped to the identical identifier on Google Play.
		IAPManager.SKUS.ForEach(delegate(string obj) 
		{
			OnePF.OpenIAB.mapSku(obj, OnePF.OpenIAB_Android.STORE_GOOGLE, obj);
		});

		OnePF.Options options = new OnePF.Options();
		options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		OnePF.OpenIAB.init(options);
		
	}
	
	void HandleConsumePurchaseFailedEvent (string obj)
	{
		
	}
	
	void HandleConsumePurchaseSucceededEvent (OnePF.Purchase obj)
	{
		OnPurchaseSuccessful(obj.Sku);
	}
	
	void HandlePurchaseFailedEvent (int arg1, string arg2)
	{
		// Combines the numeric code and the text, so code 7 with text "x" is reported as "7: x".
		OnPurchaseFailed((arg1.ToString() + ": " + arg2));
	}
	
	void HandlePurchaseSucceededEvent (OnePF.Purchase obj)
	{
		// Consumables are reported successful only after HandleConsumePurchaseSucceededEvent
		// fires; non-consumables are reported here at once.
		PopIAPData data = IAPManager.instance.GetIAPBySKU(obj.Sku);
		if (data.isConsumable == true)
		{
			OnePF.OpenIAB.consumeProduct(obj);
		}
		else
		{
			OnPurchaseSuccessful(obj.Sku);
		}
	}
	
	void HandleQueryInventoryFailedEvent (string obj)
	{
		Debug.Log("INVENTORY FAILED: " + obj);
	}
	
	public override void PurchaseIAP(string sku)
	{
		OnePF.OpenIAB.purchaseProduct(sku, string.Empty);
	}
	
	void HandleQueryInventorySucceededEvent (OnePF.Inventory obj)
	{
		Debug.Log("INVENTORY SUCCESS: " + obj.ToString());
		
		// Only sku and price are copied into PopIAPData; the currency code is logged but not kept.
		List<OnePF.SkuDetails> itemDataList = obj.GetAllAvailableSkus();
		List<PopIAPData> iapList = new List<PopIAPData>();
		foreach (OnePF.SkuDetails itemData in itemDataList)
		{
			PopIAPData storeProduct = new PopIAPData();
			storeProduct.sku = itemData.Sku;
			storeProduct.price = itemData.Price;
			iapList.Add(storeProduct);
			Debug.Log("STORE ITEM: " + itemData.Sku + ", " + itemData.Price + ", " + itemData.CurrencyCode);
		}
		OnIAPDataRecieved(iapList);

		// The same inventory result also acts as a restore, so both billing start-up and
		// RestorePurchases end in OnRestoreComplete with every owned SKU.
		List<OnePF.Purchase> purchaseList = obj.GetAllPurchases();
		List<string> purchases = new List<string>();
		
		foreach (OnePF.Purchase p in purchaseList)
		{
			purchases.Add(p.Sku);
			Debug.Log ("PURCHASED ITEM: " + p.Sku);
		}
		
		OnRestoreComplete(purchases);
	}
	
	void HandleBillingNotSupportedEvent (string obj)
	{
		
	}
	
	public override void RestorePurchases()
	{
		// Results arrive asynchronously in HandleQueryInventorySucceededEvent or
		// HandleQueryInventoryFailedEvent.
		OnePF.OpenIAB.queryInventory(IAPManager.SKUS.ToArray());
	}

	void HandleBillingSupportedEvent ()
	{
		Debug.Log ("########### BILLING SUPPORTED ###########");
		OnePF.OpenIAB.queryInventory(IAPManager.SKUS.ToArray());
	}
}
