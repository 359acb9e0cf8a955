using UnityEngine;

public class RetryButton : MonoBehaviour {

	/// <summary>
	/// Past level 5, with ads on and the video zone ready, the ad screen comes before the board.
	/// Otherwise the board restarts directly.
	/// </summary>
	void OnMouseDown()
	{
		// Restart - if we're on an advanced level, then go to the ad screen first.
		if (StateManager.currentLevel.number > 5 
			&& StateManager.GetAds () == true 
			&& UnityEngine.Advertisements.Advertisement.isReady ("defaultVideoAndPictureZone") )
		{
			SceneLoader.instance.LoadLevel("FullscreenAdScreen", 0.333f);
		}
		else
		{
			SceneLoader.instance.LoadLevel("GameBoard", 0.333f);
		}
	}
}
