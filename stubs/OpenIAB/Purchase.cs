// Stand-in for OpenIAB's purchase, SKU details and inventory records.
using System.Collections.Generic;

namespace OnePF
{
	/// <summary>
	/// Only Sku is kept here, while OpenIAB's Purchase also has OrderId, Token and more.
	/// </summary>
	public class Purchase
	{
		internal Purchase(string sku)
		{
			Sku = sku;
		}

		public string Sku { get; private set; }
	}

	public class SkuDetails
	{
		internal SkuDetails(string sku, string price, string currencyCode)
		{
			Sku = sku;
			Price = price;
			CurrencyCode = currencyCode;
		}

		public string Sku { get; private set; }
		public string Price { get; private set; }
		public string CurrencyCode { get; private set; }
	}

	public class Inventory
	{
		internal List<SkuDetails> skus = new List<SkuDetails>();
		internal List<Purchase> purchases = new List<Purchase>();

		public List<SkuDetails> GetAllAvailableSkus()
		{
			return new List<SkuDetails>(skus);
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(purchases);
		}
	}
}
