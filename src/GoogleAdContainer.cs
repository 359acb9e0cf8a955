/*
 * Shows a bottom banner ad once ads are enabled and the highest level is above 4. For one
 * installer name this goes through AdsManager; for all others it uses one static AdMob banner that
 * every instance shares. If that banner fails to load, a random CustardAd is shown, and it is
 * hidden again when a banner loads. Update tears the ads down if they are turned off.
 */
using UnityEngine;
using System.Collections.Generic;
using AppBody;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public class GoogleAdContainer : MonoBehaviour 
{
	/// <summary>
	/// Because it is static, the banner outlives this object, so later instances show it again
	/// instead of creating another.
	/// </summary>
	private static GoogleMobileAds.Api.BannerView _bannerView;
	
	public List<CustardAd> custardAds;
	
	private CustardAd _currentCustardAd;
	
	private bool showingBanner;
	// Use this for initialization
	void Start () 
	{
		int highestLevel = StateManager.highestLevel;
		
        if (StateManager.GetAds() && highestLevel > 4) 
		{
			showingBanner = true;
			if(AdsManager.instance.GetInstallerName() == "com.valdefen.android")
			{
				AdsManager.instance.ShowBannerAds();
			}
			else
			{
				if (_bannerView == null)
				{
					_bannerView = new GoogleMobileAds.Api.BannerView("YOUR_ADMOB_BANNER_AD_UNIT_ID", GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
	            	_bannerView.AdFailedToLoad += AdFailedToLoad;
	            	_bannerView.AdLoaded += AdLoaded;
	
					AdRequest request = new AdRequest.Builder().Build();
	            	_bannerView.LoadAd (request);
				}
				else
				{
					// Each instance adds its own handlers to the shared banner, and DestroyAds
					// removes them again.
					_bannerView.AdFailedToLoad += AdFailedToLoad;
                	_bannerView.AdLoaded += AdLoaded;
					_bannerView.Show();
				}
			
			}
           
        }
	}
    
    void AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
       ShowCustardAd();
    }

    void AdLoaded(object sender, System.EventArgs e)
    {
        HideCustardAd();
    }

	void ShowCustardAd()
	{
		_currentCustardAd = GetRandomAd();
		
		if (_currentCustardAd != null && _currentCustardAd.gameObject != null)
		{
			_currentCustardAd.Show();
		}
	}

	CustardAd GetRandomAd()
	{
		// Random.Range with int arguments leaves out the maximum, so the index runs from 0 to
		// Count-1, and the list needs at least one entry.
		return custardAds[UnityEngine.Random.Range(0, custardAds.Count)];
	}
	
	void HideCustardAd()
	{
		if (_currentCustardAd != null && _currentCustardAd.gameObject != null)
		{
			_currentCustardAd.Hide();
		}
	}
	
	void Update()
    {
        // Stop showing Custard Ad when ads should stop.
        if (showingBanner && !StateManager.GetAds())
		{
            HideCustardAd();
            DestroyAds();
			
			AdsManager.instance.HideBannerAds();
            
            showingBanner = false;
        }
    }
	
	void DestroyAds()
	{
		if(AdsManager.instance != null && AdsManager.instance.GetInstallerName() == "com.valdefen.android")
		{
			AdsManager.instance.HideBannerAds();
		}
		else
		{
			if (_bannerView != null)
			{
	            _bannerView.AdLoaded -= AdLoaded;
	            _bannerView.AdFailedToLoad -= AdFailedToLoad;
	            _bannerView.Hide();

			}
		}
	}
	
	void OnDestroy()
	{
		DestroyAds();
	}
}
