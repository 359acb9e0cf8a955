/*
 * Runs one interstitial and one banner through the ads library and reports interstitial outcomes
 * to the callbacks that ShowFullscreenAds stores. Initialize stamps the time and starts the first
 * load. If a show is requested before loading finishes, a waiting flag makes the loaded handler
 * show the ad then. Closing, leaving the app, failing to load and hiding all go through
 * DestroyInterstitial, which resets the flags and starts a new load. The banner is built and
 * loaded on its first show and destroyed on hide, and its event handlers do nothing; OnDisable
 * detaches every handler from both ads.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class ValdeFenAdsManager : AdsManager
{
	/// <summary>
	/// Unix seconds at Initialize or at the latest show; SecondsSinceLastInterstitial subtracts
	/// this from the current time.
	/// </summary>
	int lastInterstitialTime; // start timer

	private BannerView bannerView;
    private InterstitialAd interstitial;

	/// <summary>
	/// Set when a show is requested before the ad has loaded; the loaded handler then shows the ad
	/// and clears it, and a load failure also clears it.
	/// </summary>
	private bool _isWaitingForInterstitial = false;
	/// <summary>
	/// Only the loaded handler sets this, and DestroyInterstitial clears it; IsAdReady reports it.
	/// </summary>
	private bool _isInterstitialLoaded = false;
	private bool _showingInterstitial = false;

	public override bool IsAdReady()
	{
		return _isInterstitialLoaded;
	}

	/// <summary>
	/// The int cast truncates the elapsed UTC time to whole seconds since the Unix epoch.
	/// </summary>
	int GetCurrentTime()
	{
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	public int SecondsSinceLastInterstitial { get { return GetCurrentTime() - lastInterstitialTime; } }

	public override void Initialize()
	{
		lastInterstitialTime = GetCurrentTime();
		loadInterstitial();
	}

	#region Interstitial callback handlers

	/// <summary>
	/// Acts only when no interstitial exists, so calling it while one is alive does nothing;
	/// DestroyInterstitial nulls the field first, so its call here always builds and loads a fresh
	/// ad.
	/// </summary>
	void loadInterstitial()
	{
		string adUnitId = "/YOUR_NETWORK_CODE/Mobile/Interstitial";
		if(interstitial == null) {
	        // Create an interstitial.
	        interstitial = new InterstitialAd(adUnitId);

	        // Register for ad events.
	        interstitial.AdLoaded += HandleInterstitialLoaded;
	        interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
	        interstitial.AdOpened += HandleInterstitialOpened;
	        interstitial.AdClosing += HandleInterstitialClosing;
	        interstitial.AdClosed += HandleInterstitialClosed;
	        interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

	        interstitial.LoadAd (createAdRequest());
	    }
	}

	/// <summary>
	/// Every request carries the pkg and dp extras, and isrc is added only when the installer name
	/// is non-empty.
	/// </summary>
	AdRequest createAdRequest()
	{
		AdRequest.Builder requestBuilder = new AdRequest.Builder();

		requestBuilder.AddExtra("pkg", AdsManager.packageName);
		requestBuilder.AddExtra("dp", AdsManager.dp);

		if(AdsManager.installerName.Length > 0) {
			requestBuilder.AddExtra("isrc", AdsManager.installerName);
		}

	    // Build the ad request.
	    AdRequest request = requestBuilder.Build();

	    return request;
	}

	/// <summary>
	/// Replaces any earlier callback pair, then either shows at once if an ad is loaded or marks
	/// the show as pending for HandleInterstitialLoaded.
	/// </summary>
	public override void ShowFullscreenAds (Action OnAdsComplete, Action OnAdsLoadFail)
	{
		OnAdsCompleteCallback = OnAdsComplete;
		OnAdsLoadFailCallback = OnAdsLoadFail;

		if(_isInterstitialLoaded)
		{
			_showingInterstitial = true;
			lastInterstitialTime = GetCurrentTime();
			interstitial.Show();
		}
		else
		{
			_isWaitingForInterstitial = true;
		}
	}

	/// <summary>
	/// Hiding destroys the interstitial, and that path also resets the flags and requests the next
	/// ad.
	/// </summary>
	public override void HideFullscreenAds ()
	{
		DestroyInterstitial();
	}

	public bool ShowingInterstitial { get { return _showingInterstitial; } }

	#endregion

	#region Banner callback handlers

	/// <summary>
	/// Does nothing while a banner exists, so repeated calls don't stack banners; HideBannerAds
	/// clears the field so that the next call builds a new one.
	/// </summary>
	public override void ShowBannerAds ()
	{
		if(this.bannerView == null) {
			string adUnitId = "/YOUR_NETWORK_CODE/Mobile/Banner";
	        // Create a 320x50 banner at the bottom of the screen.
	        this.bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
	        // Register for ad events.
	        this.bannerView.AdLoaded += this.HandleAdLoaded;
	        this.bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
	        this.bannerView.AdOpened += this.HandleAdOpened;
	        this.bannerView.AdClosing += this.HandleAdClosing;
	        this.bannerView.AdClosed += this.HandleAdClosed;
	        this.bannerView.AdLeftApplication += this.HandleAdLeftApplication;
	        // Load a banner ad.
	        this.bannerView.LoadAd(createAdRequest());
	    }
	}

	/// <summary>
	/// Unity calls this when the component is disabled; it only detaches this object's handlers and
	/// leaves both ads alive.
	/// </summary>
	void OnDisable ()
	{
		if(bannerView != null) {
			// Unsubscribe
			this.bannerView.AdLoaded -= this.HandleAdLoaded;
	        this.bannerView.AdFailedToLoad -= this.HandleAdFailedToLoad;
	        this.bannerView.AdOpened -= this.HandleAdOpened;
	        this.bannerView.AdClosing -= this.HandleAdClosing;
	        this.bannerView.AdClosed -= this.HandleAdClosed;
	        this.bannerView.AdLeftApplication -= this.HandleAdLeftApplication;
		}

		if(interstitial != null) {
			this.interstitial.AdLoaded -= this.HandleInterstitialLoaded;
	        this.interstitial.AdFailedToLoad -= this.HandleInterstitialFailedToLoad;
	        this.interstitial.AdOpened -= this.HandleInterstitialOpened;
	        this.interstitial.AdClosing -= this.HandleInterstitialClosing;
	        this.interstitial.AdClosed -= this.HandleInterstitialClosed;
	        this.interstitial.AdLeftApplication -= this.HandleInterstitialLeftApplication;
		}
		
	}

	public override void HideBannerAds ()
	{
		if(null != bannerView) {
	        this.bannerView.Hide();
	        this.bannerView.Destroy();
			bannerView = null;
		}
	}

	#endregion

	/// <summary>
	/// Resets the flags even when no ad exists, then reloads; because the field is null by then, a
	/// new ad object is created.
	/// </summary>
	void DestroyInterstitial()
	{
		if(null != this.interstitial) {
			interstitial.Destroy();
			interstitial = null;
		}

		_showingInterstitial = false;
		_isInterstitialLoaded = false;

		// request another one
		loadInterstitial();
	}

    void HandleAdLoaded(object sender, EventArgs args)
    {
    }

    void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    void HandleAdOpened(object sender, EventArgs args)
    {
    }

    void HandleAdClosing(object sender, EventArgs args)
    {
    }
    void HandleAdClosed(object sender, EventArgs args)
    {
    }

    void HandleAdLeftApplication(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Marks the ad as ready and, if a show was pending, shows it now and restamps the time of the
    /// last show.
    /// </summary>
    void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
		_isInterstitialLoaded = true;
		if(_isWaitingForInterstitial) {
			lastInterstitialTime = GetCurrentTime();
			interstitial.Show();
			_showingInterstitial = true;
			_isWaitingForInterstitial = false;
		}
    }

	void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// The failure callback runs first and ends a waiting show. Then the ad is destroyed and
		// another load starts, which can fail and call it again.
		_isWaitingForInterstitial = false;
		if(null != OnAdsLoadFailCallback) OnAdsLoadFailCallback();
		DestroyInterstitial();
	}
	
    void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
    }
    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
    }

    void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
		// Leaving the app also counts as completion, so either this handler or the left-app one
		// fires the callback; the other then comes from an ad already destroyed and is ignored.
		if(sender != interstitial) return;
		if(null != OnAdsCompleteCallback) OnAdsCompleteCallback();
		DestroyInterstitial();
    }

    /// <summary>
    /// The sender check ignores events from an interstitial that has already been replaced by a
    /// newer one.
    /// </summary>
    void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
		if(sender != interstitial) return;
		if(null != OnAdsCompleteCallback) OnAdsCompleteCallback();
		DestroyInterstitial();
    }
}
