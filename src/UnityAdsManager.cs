using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class UnityAdsManager : AdsManager
{
	public const string gameIdAndroid = "14963";
	public const string gameIdIOS = "14962";
		
	//zoneIds
	public const string DEFAULT_ZONE = "defaultVideoAndPictureZone";
	public const string FREE_MOVES_ZONE = "pictureZone";

	public override void Initialize()
	{
		bool isTestMode = false;
		string gameId = gameIdAndroid;
		
		#if UNITY_IPHONE
		gameId = gameIdIOS;
		#endif

		Advertisement.allowPrecache = true;
		Advertisement.Initialize(gameId, isTestMode);
	}

	public override bool IsAdReady()
	{
		return Advertisement.isReady(DEFAULT_ZONE);
	}

	public override void ShowBannerAds()
	{
	}

	public override void HideBannerAds()
	{
	}

	public override void ShowFullscreenAds(Action OnAdsComplete, Action OnAdsLoadFail)
	{
		OnAdsCompleteCallback = OnAdsComplete;
		OnAdsLoadFailCallback = OnAdsLoadFail;
		ShowOptions unityAdsOptions = new ShowOptions ();
		unityAdsOptions.resultCallback = ResultCallback;
		unityAdsOptions.pause = true;

		Advertisement.Show (DEFAULT_ZONE, unityAdsOptions);
	}

	private void ResultCallback (ShowResult result)
	{
		switch (result) {
		case ShowResult.Failed: {
				if(OnAdsLoadFailCallback != null)
					OnAdsLoadFailCallback();
			}
			break;

		case ShowResult.Finished: {
				if(OnAdsCompleteCallback != null)
					OnAdsCompleteCallback();
			}
			break;

		default: {
				if(OnAdsCompleteCallback != null)
					OnAdsCompleteCallback();
			}
			break;
		}
	}
}
