// Stand-in for the Google Mobile Ads plugin's ad views: the six events that a banner and an
// interstitial raise when their client reports them.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public abstract class AdView : IAdListener
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		void IAdListener.FireAdLoaded()
		{
			if (AdLoaded != null)
			{
				AdLoaded(this, EventArgs.Empty);
			}
		}

		void IAdListener.FireAdFailedToLoad(string message)
		{
			if (AdFailedToLoad != null)
			{
				AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs();
				args.Message = message;
				AdFailedToLoad(this, args);
			}
		}

		void IAdListener.FireAdOpened()
		{
			if (AdOpened != null)
			{
				AdOpened(this, EventArgs.Empty);
			}
		}

		void IAdListener.FireAdClosing()
		{
			if (AdClosing != null)
			{
				AdClosing(this, EventArgs.Empty);
			}
		}

		void IAdListener.FireAdClosed()
		{
			if (AdClosed != null)
			{
				AdClosed(this, EventArgs.Empty);
			}
		}

		void IAdListener.FireAdLeftApplication()
		{
			if (AdLeftApplication != null)
			{
				AdLeftApplication(this, EventArgs.Empty);
			}
		}
	}
}
