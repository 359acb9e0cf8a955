// Stand-in for the PlayPhone billing SDK: a store that answers without payment. Purchases fail and
// restores find nothing unless a test marked the billing ID paid; answers come on the next frame,
// delivered to the PlayPhoneHelper object.
using System;
using System.Collections;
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
				Later(delegate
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
			Later(delegate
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
				Later(delegate
				{
					if (OnRestore != null)
					{
						OnRestore(details);
					}
				});
			}
		}

		// Each answer goes, on the next frame, to the object named PlayPhoneHelper, as the SDK's
		// native callbacks do.
		private static void Later(Action answer)
		{
			GameObject helper = GameObject.Find("PlayPhoneHelper");
			if (helper != null)
			{
				helper.GetComponent<MonoBehaviour>().StartCoroutine(NextFrame(answer));
			}
		}

		private static IEnumerator NextFrame(Action answer)
		{
			yield return null;
			answer();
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
}
