/*
 * Connects the game's store SKUs to the PlayPhone Billing API and reports results back through the
 * CSIAPService base callbacks. A purchase turns the SKU into a billing ID through
 * playPhoneIDsSKUs. Success events come back with an Id that is mapped back to a SKU. Restore
 * events arrive one purchase at a time; each is passed on at once as a one-item batch and then
 * cleared. Product data is not fetched from PlayPhone; it goes to the inherited FakeIAPDataRequest
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using PlayPhone;
using PurchaseDetails = PlayPhone.Billing.PurchaseDetails;


public class PlayPhoneIAPService : CSIAPService
{
    /// <summary>
    /// Pairs of SKU and PlayPhone billing ID, searched linearly in both directions; the first match
    /// wins, so keys and values should each be unique.
    /// </summary>
    private List<KeyValuePair<string, string>> playPhoneIDsSKUs = new List<KeyValuePair<string, string>>();
    /// <summary>
    /// Pairs of SKU and item index string, used only as the last fallback when matching restored
    /// purchases.
    /// </summary>
    private List<KeyValuePair<string, string>> playPhoneAppIDsSKUs = new List<KeyValuePair<string, string>>();
    /// <summary>
    /// Holds the purchase from the current restore event only, because the restore handler clears
    /// it after each call.
    /// </summary>
    private List<PurchaseDetails> restoredPurchaseDetails = new List<PurchaseDetails>();
    public PlayPhoneIAPService(){
		
        playPhoneIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.wand", "9730"));
        playPhoneIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.moon", "9752"));
        playPhoneIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.rainbow", "9754"));
        playPhoneIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.star", "9750"));
        playPhoneIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.moves", "9756"));
		playPhoneIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.ads", "9758"));
		
		playPhoneAppIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.wand", "0"));
		playPhoneAppIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.moon", "1"));
		playPhoneAppIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.rainbow", "2"));
		playPhoneAppIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.star", "3"));
		playPhoneAppIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.moves", "4"));
		playPhoneAppIDsSKUs.Add(new KeyValuePair<string, string>("com.melvelor.pop.ads", "5"));

        // The helper object is created before any Billing event handlers are attached.
        CreatePlayPhoneHelper();
		// The handler adds the purchase, logs every buffered entry as Name(BillingID|ItemId), maps
		// the batch to SKUs, and then empties the buffer, so each call to OnRestore sees exactly
		// one purchase.
		Billing.OnRestore += delegate (PurchaseDetails purchaseDetails) {
			restoredPurchaseDetails.Add(purchaseDetails);
			string[] restored = restoredPurchaseDetails.Select(p => string.Format("{0}({1}|{2})", p.Name, p.BillingID, p.ItemId)).ToArray();
			Debug.Log("Restored: " + string.Join(", ", restored));
			OnRestore(restoredPurchaseDetails);
			restoredPurchaseDetails.Clear();
		};

		Billing.OnSuccess += OnPurchaseSuccess;
		Billing.OnCancel += OnPurchaseCancel;
		Billing.OnError += OnPurchaseError;
	}

    private void CreatePlayPhoneHelper()
    {
        GameObject phoneHelper = new GameObject("PlayPhoneHelper");
        phoneHelper.AddComponent<PlayPhoneHelper>();
    }

    public override void PurchaseIAP (string sku)
    {
        // An unknown SKU gives an empty billing ID, which is still passed on to Billing.Purchase.
        var billingID = GetBillingIDFromSKU(sku);
        Billing.Purchase(billingID);
    }

	private void OnPurchaseCancel()
    {
        // A cancel is reported as a failure with an empty message.
        OnPurchaseFailed(string.Empty);
    }

	private void OnPurchaseError(string obj)
    {
        // The error text is only logged; the base class receives an empty string.
        Debug.Log(obj);
		OnPurchaseFailed(string.Empty);
	}

	/// <summary>
	/// Linear scan from SKU to billing ID; if nothing matches, it logs and returns an empty string.
	/// </summary>
	private string GetBillingIDFromSKU(string sku)
	{
		for (int i = 0; i < playPhoneIDsSKUs.Count; i++) {
			if (sku == playPhoneIDsSKUs[i].Key) {
				return playPhoneIDsSKUs[i].Value;
			}
		}
		Debug.Log("SKU NOT FOUND: " + sku);
		return string.Empty;
	}

	/// <summary>
	/// Reverse scan of the same table, for example "9750" gives "com.melvelor.pop.star"; returns an
	/// empty string on a miss.
	/// </summary>
	private string GetSKUFromBillingID(string billingID)
	{
		for (int i = 0; i < playPhoneIDsSKUs.Count; i++) {
			if (billingID == playPhoneIDsSKUs[i].Value) {
				return playPhoneIDsSKUs[i].Key;
			}
		}
		Debug.Log("BILLING ID NOT FOUND: " + billingID);
		return string.Empty;
	}

	/// <summary>
	/// Maps an item index to a SKU, for example "3" gives "com.melvelor.pop.star".
	/// </summary>
	private string GetSKUFromAppID(string appID)
	{
		for (int i = 0; i < playPhoneAppIDsSKUs.Count; i++) {
			if (appID == playPhoneAppIDsSKUs[i].Value) {
				return playPhoneAppIDsSKUs[i].Key;
			}
		}
		Debug.Log("APP ID NOT FOUND: " + appID);
		return string.Empty;
	}

	private void OnPurchaseSuccess(PurchaseDetails obj)
    {
        // Matches on obj.Id, not BillingID; an unmatched Id passes an empty SKU to
        // OnPurchaseSuccessful.
        string sku = GetSKUFromBillingID(obj.Id);
        
        OnPurchaseSuccessful(sku);
	}

	public override void RequestIAPData (List<string> iapSKUs)
    {
		FakeIAPDataRequest(iapSKUs);
	}

	public override void RestorePurchases()
    {
        Billing.RestorePurchases();
    }

	/// <summary>
	/// Tries three keys in order: Id and then BillingID against the billing table, then ItemId
	/// against the index table. For example, an unknown Id with BillingID "9756" resolves to the
	/// moves SKU. Purchases that match none of them are dropped.
	/// </summary>
	private void OnRestore(List<PurchaseDetails> purchaseDetails)
    {
		List<string> restoredSKUs = new List<string>();
		foreach (PurchaseDetails iap in purchaseDetails) {
			string sku = string.Empty;
			sku = GetSKUFromBillingID(iap.Id);
			if (string.IsNullOrEmpty(sku)) sku = GetSKUFromBillingID(iap.BillingID);
			if (string.IsNullOrEmpty(sku)) sku = GetSKUFromAppID(iap.ItemId);
			if (!string.IsNullOrEmpty(sku)) restoredSKUs.Add(sku);
		}
		// Reported even when no SKU could be matched, in which case the list is empty.
		OnRestoreComplete(restoredSKUs);
	}
}
