// Stand-in for the OpenIAB plugin: a store with its own catalogue (catalogue.json) that answers
// unpaid (purchases fail unless a test marked the SKU paid); an active OpenIABEventManager raises
// every answer on a later frame.
using System.Collections.Generic;
using System.Text.Json;

namespace OnePF
{
	public static class OpenIAB
	{
		private const int errorPaymentDeclined = 6;
		private const int errorItemAlreadyOwned = 7;

		// The store's SKU for each of the game's SKUs; the store stand-in keeps store SKUs.
		private static Dictionary<string, string> storeSkus = new Dictionary<string, string>();

		// The price of each store SKU the store sells.
		private static Dictionary<string, string> catalogue = JsonSerializer.Deserialize<Dictionary<string, string>>(
			typeof(OpenIAB).Assembly.GetManifestResourceStream("OpenIAB.catalogue.json"));

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			storeSkus[sku] = storeSku;
		}

		public static void init(Options options)
		{
			OpenIABEventManager.Queue(delegate { OpenIABEventManager.RaiseBillingSupported(); });
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			string storeSku = StoreSku(sku);
			if (StoreStandIn.owned.Contains(storeSku))
			{
				OpenIABEventManager.Queue(delegate { OpenIABEventManager.RaisePurchaseFailed(errorItemAlreadyOwned, "Item already owned"); });
			}
			else if (StoreStandIn.paid.Contains(storeSku))
			{
				StoreStandIn.owned.Add(storeSku);
				Purchase purchase = new Purchase(sku);
				OpenIABEventManager.Queue(delegate { OpenIABEventManager.RaisePurchaseSucceeded(purchase); });
			}
			else
			{
				OpenIABEventManager.Queue(delegate { OpenIABEventManager.RaisePurchaseFailed(errorPaymentDeclined, "Payment declined"); });
			}
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (StoreStandIn.owned.Remove(StoreSku(purchase.Sku)))
			{
				OpenIABEventManager.Queue(delegate { OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase); });
			}
			else
			{
				OpenIABEventManager.Queue(delegate { OpenIABEventManager.RaiseConsumePurchaseFailed("Item not owned"); });
			}
		}

		// Lists the given SKUs that the catalogue holds, and every owned purchase.
		public static void queryInventory(string[] skus)
		{
			Inventory inventory = new Inventory();
			foreach (string sku in skus)
			{
				string price;
				if (catalogue.TryGetValue(StoreSku(sku), out price))
				{
					inventory.skus.Add(new SkuDetails(sku, price, "USD"));
				}
			}
			foreach (string storeSku in StoreStandIn.owned)
			{
				inventory.purchases.Add(new Purchase(GameSku(storeSku)));
			}
			OpenIABEventManager.Queue(delegate { OpenIABEventManager.RaiseQueryInventorySucceeded(inventory); });
		}

		private static string StoreSku(string sku)
		{
			string storeSku;
			return storeSkus.TryGetValue(sku, out storeSku) ? storeSku : sku;
		}

		private static string GameSku(string storeSku)
		{
			foreach (KeyValuePair<string, string> mapping in storeSkus)
			{
				if (mapping.Value == storeSku)
				{
					return mapping.Key;
				}
			}
			return storeSku;
		}
	}

	public class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Options
	{
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}
}
