// Stand-in for the PlayPhone billing SDK: a store that answers without payment. Purchases fail and
// restores find nothing unless a test marked the billing ID paid; answers come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayPhone
{
	public static class Billing
	{
		public static event Action<PurchaseDetails> OnRestore;
		public static event Action<PurchaseDetails> OnSuccess;
		public static event Action OnCancel;
		public static event Action<string> OnError;

		private static HashSet<string> paid = new HashSet<string>();
		private static List<string> owned = new List<string>();

		public class PurchaseDetails
		{
			public string Name;
			public string BillingID;
			public string ItemId;
			public string Id;
		}

		// Stand-in-only test hook: from now on, purchasing this billing ID succeeds. Only tests call it.
		public static void MarkPaid(string billingId)
		{
			paid.Add(billingId);
		}

		public static void Purchase(string billingId)
		{
			if (!paid.Contains(billingId))
			{
				BillingRunner.Later(delegate
				{
					if (OnError != null)
					{
						OnError("Payment declined for " + billingId);
					}
				});
				return;
			}
			if (!owned.Contains(billingId))
			{
				owned.Add(billingId);
			}
			PurchaseDetails details = Details(billingId);
			BillingRunner.Later(delegate
			{
				if (OnSuccess != null)
				{
					OnSuccess(details);
				}
			});
		}

		public static void RestorePurchases()
		{
			foreach (string billingId in owned)
			{
				PurchaseDetails details = Details(billingId);
				BillingRunner.Later(delegate
				{
					if (OnRestore != null)
					{
						OnRestore(details);
					}
				});
			}
		}

		private static PurchaseDetails Details(string billingId)
		{
			PurchaseDetails details = new PurchaseDetails();
			details.Name = "";
			details.BillingID = billingId;
			details.ItemId = "";
			details.Id = billingId;
			return details;
		}
	}

	// Runs the billing answers on the first frame after they were queued, on a hidden object.
	internal class BillingRunner : MonoBehaviour
	{
		private static BillingRunner instance;

		private List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

		public static void Later(Action action)
		{
			if (instance == null)
			{
				GameObject runnerObject = new GameObject("PlayPhoneStandInRunner");
				DontDestroyOnLoad(runnerObject);
				instance = runnerObject.AddComponent<BillingRunner>();
			}
			instance.queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		void Update()
		{
			int i = 0;
			while (i < queue.Count)
			{
				if (queue[i].Key < Time.frameCount)
				{
					Action action = queue[i].Value;
					queue.RemoveAt(i);
					action();
				}
				else
				{
					i++;
				}
			}
		}
	}
}
