// Stand-in for the Google Mobile Ads plugin's interstitial: forwards to the stand-in client and
// raises the events the client reports.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd : AdView
	{
		private IGoogleMobileAdsInterstitialClient client;

		public InterstitialAd(string adUnitId)
		{
			client = new StandInAdClient(this);
			client.CreateInterstitialAd(adUnitId);
		}

		public void LoadAd(AdRequest request)
		{
			client.LoadAd(request);
		}

		public void Show()
		{
			client.ShowInterstitial();
		}

		public void Destroy()
		{
			client.DestroyInterstitial();
		}
	}
}
