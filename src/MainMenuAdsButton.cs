/*
 * Hides the button when ads are already off or the installer name matches one value; otherwise a
 * tap loads the NoAds scene.
 */
using UnityEngine;

public class MainMenuAdsButton : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		if(StateManager.GetAds() == false || AdsManager.instance.GetInstallerName() == "com.valdefen.android")
		{
			gameObject.SetActive(false);
		}
	}

	void OnMouseDown()
	{
		SceneLoader.instance.LoadLevel ("NoAds", .333f); 
	}
}
