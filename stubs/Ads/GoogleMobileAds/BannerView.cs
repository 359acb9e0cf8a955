// Stand-in for the Google Mobile Ads plugin's banner: forwards to the stand-in client and raises
// the events the client reports.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class BannerView : AdView
	{
		private IGoogleMobileAdsBannerClient client;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			client = new StandInAdClient(this);
			client.CreateBannerView(adUnitId, adSize, position);
		}

		public void LoadAd(AdRequest request)
		{
			client.LoadAd(request);
		}

		public void Show()
		{
			client.ShowBannerView();
		}

		public void Hide()
		{
			client.HideBannerView();
		}

		public void Destroy()
		{
			client.DestroyBannerView();
		}
	}
}
