// Stand-in for OpenIAB's event manager: while one is active, its Update raises the store's
// answers that OpenIAB queued in an earlier frame.
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	/// <summary>
	/// Nothing here raises billingNotSupportedEvent or queryInventoryFailedEvent, since neither has
	/// a Raise method. The plugin raises them when billing setup or an inventory query fails.
	/// </summary>
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<Purchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	// Each answer with the frame it was queued in.
	private static List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

	internal static void Queue(Action raise)
	{
		queue.Add(new KeyValuePair<int, Action>(Time.frameCount, raise));
	}

	void Update()
	{
		int i = 0;
		while (i < queue.Count)
		{
			if (queue[i].Key < Time.frameCount)
			{
				Action raise = queue[i].Value;
				queue.RemoveAt(i);
				raise();
			}
			else
			{
				i++;
			}
		}
	}

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent();
		}
	}

	internal static void RaiseQueryInventorySucceeded(Inventory inventory)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(inventory);
		}
	}

	internal static void RaisePurchaseSucceeded(Purchase purchase)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	internal static void RaisePurchaseFailed(int error, string message)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error, message);
		}
	}

	internal static void RaiseConsumePurchaseSucceeded(Purchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
		{
			consumePurchaseSucceededEvent(purchase);
		}
	}

	internal static void RaiseConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
		{
			consumePurchaseFailedEvent(error);
		}
	}
}
