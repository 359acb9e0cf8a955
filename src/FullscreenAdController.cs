/*
 * Shows a fullscreen ad between levels when allowed, otherwise loads GameBoard directly. OnDestroy
 * resets the ad timer and logs analytics.
 */
using UnityEngine;

public class FullscreenAdController : MonoBehaviour {

	bool _adShown;

	void Start () {
        // Short-circuiting means currentLevel is read only when ads are on and ready. Ads start
        // from level 6.
        if (StateManager.GetAds() && AdsManager.instance.IsAdReady() && StateManager.currentLevel.number > 5)
        {
            StateManager.timeSinceLastAd = 0.0f;
            _adShown = true;
            // The same handler is passed for both callbacks, so the board loads whichever one
            // fires.
            AdsManager.instance.ShowFullscreenAds(AdsFinished, AdsFinished);
        }
        else
        {
            SceneLoader.instance.LoadLevel("GameBoard", 0.333f);
            _adShown = false;
        }
	}
	
	void AdsFinished()
	{
		SceneLoader.instance.LoadLevel("GameBoard", 0.333f);
	}
	
	void OnDestroy ()
	{
		AdsManager.instance.HideFullscreenAds();
		
		if(_adShown)
		{
			StateManager.timeSinceLastAd = 0.0f;
			
			GA.API.Design.NewEvent("adFinishedgoogle");
		}
	}
}
