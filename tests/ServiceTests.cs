/*
 * Calls the store, analytics and ads networking code directly rather than through screens. It
 * checks restoring a purchase that is not consumed, a billing service's purchase and restore
 * callbacks, and user entries in the analytics queue. It also checks the Unity Ads HTTP manager's
 * retries against the local server.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Advertisements.HTTPLayer;
using Xunit;

namespace Pop.Tests
{
	/// <summary>Job 24 (store services), job 26 (analytics) and job 29 (SDK parts kept in src).</summary>
	public class ServiceTests
	{
		private const string WAND = IAPManager.SKU_MAGIC_WAND;

		[Fact]
		public void TheAdsRemovalIsNotConsumedSoARestoreFindsItAgain()
		{
			Play.Boot();
			IAPManager store = IAPManager.instance;
			StoreStandIn.MarkPaid(IAPManager.SKU_ADS);
			store.Purchase(store.GetIAPBySKU(IAPManager.SKU_ADS), null, null);
			Play.Do("wait 0.5");
			// Ads are switched back on by hand, so turning them off again is the restore's work.
			StateManager.SetAds(true);
			List<PopIAPData> restored = null;
			store.RestorePurchases(delegate(List<PopIAPData> r) { restored = r; }, null);
			Play.Do("wait 0.5");
			Assert.Equal(IAPManager.SKU_ADS, Assert.Single(restored).sku);
			Assert.False(StateManager.GetAds());
		}

		[Fact]
		public void PlayPhoneBillingPurchasesAndRestoresOnlyPaidItems()
		{
			Play.Boot();
			PlayPhoneIAPService service = new PlayPhoneIAPService();
			List<string> succeeded = new List<string>();
			List<string> failed = new List<string>();
			List<string> restored = new List<string>();
			service.OnPurchaseSuccessful = succeeded.Add;
			service.OnPurchaseFailed = failed.Add;
			service.OnRestoreComplete = restored.AddRange;

			// Before MarkPaid, the purchase reports only a failure.
			service.PurchaseIAP(WAND);
			Play.Do("wait 0.1");
			Assert.Empty(succeeded);
			Assert.Single(failed);

			PlayPhone.Billing.MarkPaid("9730");
			service.PurchaseIAP(WAND);
			// Once paid, both the purchase and the restore report only the wand.
			service.RestorePurchases();
			Play.Do("wait 0.1");
			Assert.Equal(new[] { WAND }, succeeded);
			Assert.Equal(new[] { WAND }, restored);
		}

		[Fact]
		public void AnalyticsQueueDesignEventsAlongTheFlowsAndNewUsers()
		{
			Play.Boot();
			Play.Do("tap PlayButton");
			Assert.Contains("mainMenuPlayFirstTime:google", Play.Events());
			Assert.Contains("mainMenuPlayPress:google", Play.Events());

			int queued = GA_Queue.items.Count;
			// Unknown gender, year 0 and a null friend count queue nothing.
			new GA_User().NewUser(GA_User.Gender.Unknown, 0, null);
			Assert.Equal(queued, GA_Queue.items.Count);
			new GA_User().NewUser(GA_User.Gender.Female, 1980, 0);
			// A filled-in user queues one GA_User item, with gender as a char and the numbers as
			// strings.
			GA_Queue.Item user = GA_Queue.items[queued];
			Assert.Equal(GA_Submit.CategoryType.GA_User, user.category);
			Assert.Equal('F', user.parameters["gender"]);
			Assert.Equal("1980", user.parameters["birth_year"]);
			Assert.Equal("0", user.parameters["friend_count"]);
		}

		[Fact]
		public void UnityAdsInitializesTheEditorDeviceAndItsRequestsRetryAfterEachDelay()
		{
			Play.Boot();
			Assert.Equal("editor", Advertisement.deviceInfo.name());

			HTTPResponse picture = null;
			// The picture request succeeds within 0.1 s, with dataLength matching the bytes
			// received.
			HTTPManager.sendRequest(new HTTPRequest("GET", Play.server.BaseUrl + "/1001/picture?width=4&height=4"), delegate(HTTPResponse r) { picture = r; }, 2, 1, 5);
			HTTPResponse refused = null;
			HTTPManager.sendRequest(new HTTPRequest("GET", Play.server.BaseUrl + "/me?access_token=none"), delegate(HTTPResponse r) { refused = r; }, 2, 1, 5);
			Play.Do("wait 0.1");
			Assert.False(picture.error);
			Assert.Equal(picture.data.Length, picture.dataLength);
			// The refused request has no callback at 1.6 s but has one by 2.6 s, an error whose
			// message starts with 401, so the retries take place before the failure is reported.
			Play.Do("wait 1.5");
			Assert.Null(refused);
			Play.Do("wait 1");
			Assert.True(refused.error);
			Assert.StartsWith("401", refused.errorMsg);
		}
	}
}
