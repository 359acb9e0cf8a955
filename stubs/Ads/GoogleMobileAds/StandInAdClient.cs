// Stand-in for the Google Mobile Ads plugin's platform client: every load fills with a blank ad on
// the next frame, or fails with "No fill" when the environment variable POP_ADS_FILL is "0"; a
// banner whose load failed loads again when it is shown, as its refresh would.
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GoogleMobileAds.Common
{
	internal class StandInAdClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
	{
		private IAdListener listener;
		private bool loaded;
		private bool failed;
		private bool destroyed;

		public StandInAdClient(IAdListener listener)
		{
			this.listener = listener;
		}

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void CreateInterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			bool fill = Environment.GetEnvironmentVariable("POP_ADS_FILL") != "0";
			Later(delegate
			{
				if (fill)
				{
					loaded = true;
					listener.FireAdLoaded();
				}
				else
				{
					failed = true;
					listener.FireAdFailedToLoad("No fill");
				}
			});
		}

		public void ShowBannerView()
		{
			if (failed)
			{
				failed = false;
				LoadAd(null);
			}
		}

		public void HideBannerView()
		{
		}

		public void DestroyBannerView()
		{
			destroyed = true;
		}

		public bool IsLoaded()
		{
			return loaded && !destroyed;
		}

		public void ShowInterstitial()
		{
			if (!IsLoaded())
			{
				Debug.Log("Interstitial is not loaded yet");
				return;
			}
			loaded = false;
			Later(delegate
			{
				listener.FireAdOpened();
				Later(delegate
				{
					listener.FireAdClosing();
					listener.FireAdClosed();
				});
			});
		}

		public void DestroyInterstitial()
		{
			destroyed = true;
		}

		// Runs the action on the next frame unless the ad has been destroyed by then.
		private void Later(Action action)
		{
			AdsRunner.Later(delegate
			{
				if (!destroyed)
				{
					action();
				}
			});
		}
	}
}
