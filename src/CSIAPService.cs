/*
 * A purchase service that answers every call at once through its delegates. A data request returns
 * one PopIAPData per SKU with only sku filled, purchases always succeed, and restores report an
 * empty list. Each method is virtual so a store-specific subclass can replace it. The matching
 * delegate must be set before a call, as it is invoked directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSIAPService
{
	public delegate void IAPDataRecievedCallback(List<PopIAPData> iapDataList);
	public IAPDataRecievedCallback OnIAPDataRecieved;

	public delegate void PurchaseCompleteCallback(string sku);
	public PurchaseCompleteCallback OnPurchaseSuccessful;
	public PurchaseCompleteCallback OnPurchaseFailed;

	public delegate void RestoreCompleteCallback(List<string> skus);
	public RestoreCompleteCallback OnRestoreComplete;
	public RestoreCompleteCallback OnRestoreFailed;

	public virtual void RequestIAPData(List<string> iapSKUs)
	{
		FakeIAPDataRequest(iapSKUs);
	}

	protected void FakeIAPDataRequest(List <string> iapSKUs)
	{
		List<PopIAPData> datas = new List<PopIAPData>();
		
		foreach (string iapSKU in iapSKUs)
		{
			PopIAPData data = new PopIAPData();
			data.sku = iapSKU;
			datas.Add(data);
		}
		
		// The callback runs before RequestIAPData returns, so callers get data synchronously.
		OnIAPDataRecieved(datas);
	}

	public virtual void PurchaseIAP(string sku)
	{
		OnPurchaseSuccessful(sku);
	}

	public virtual void RestorePurchases()
	{
		OnRestoreComplete(new List<string>());
	}

	public virtual bool IsRestoreAvailable()
	{
		return true;
	}
}
