/*
 * Runs the in-game quit menu: Show hides the toucher's object while the menu is open and Hide
 * restores it. Start wires each button to its handler, and the level select and main menu handlers
 * log a quit event with the current level number before fading to another scene.
 */
using UnityEngine;

public class QuitOverlayController : MonoBehaviour
{
	public ButtonWithDelegate continueButton;
	public ButtonWithDelegate settingsButton;
	public ButtonWithDelegate noAdsButton;
	public ButtonWithDelegate levelSelectButton;
	public ButtonWithDelegate mainMenuButton;
	public SettingsOverlayController settingsOverlay;
	public NoAdsOverlayController noAdsOverlay;
	public GameObject adsOffButton;
	public BalloonToucher toucher;

	// Use this for initialization
	void Start () {
		if (toucher == null)
		{
			Debug.LogError("toucher has not been assigned, this is needed.");
		}
		if (settingsOverlay == null)
		{
			Debug.LogError("settingsOverlay has not been assigned, this is needed.");
		}
		continueButton.func = OnContinueButtonPressed;
		settingsButton.func = OnSettingsButtonPressed;
		
		// If the install is from valdefen, we should always turn off ads, so don't give the option.
		if (AdsManager.instance.GetInstallerName() == "com.valdefen.android" )
		{
			// For that installer the ads-off button stays hidden and the no-ads handler is never
			// wired.
			adsOffButton.SetActive(false);			
		}
		else
		{
			noAdsButton.func = OnNoAdsPressed;
			// Shows the button only while GetAds returns true, so a player with ads already off
			// sees no option.
			adsOffButton.SetActive(StateManager.GetAds() == true);
		}
		
		levelSelectButton.func = OnLevelSelectButtonPressed;
		mainMenuButton.func = OnMainMenuButtonPressed;
		// Once ads are removed through the no-ads overlay, OnAdsRemoved hides the ads-off button
		// here.
		noAdsOverlay.onAdsRemoved = OnAdsRemoved;
	}

	public void Show()
	{
		if (toucher) {
			toucher.gameObject.SetActive(false);
		}
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (toucher) {
			toucher.gameObject.SetActive(true);
		}
		gameObject.SetActive(false);
	}

	public void OnLevelSelectButtonPressed()
	{
		GA.API.Design.NewEvent("levelQuitgoogle:" + StateManager.currentLevel.numberString);
		SceneLoader.instance.LoadLevel("Map", 0.333f);
	}

	public void OnMainMenuButtonPressed()
	{
		GA.API.Design.NewEvent("levelQuitgoogle:" + StateManager.currentLevel.numberString);
		SceneLoader.instance.LoadLevel("MainMenu", 0.333f);
	}

	// Update is called once per frame
	void Update () {
	
		// Escape works as the continue button and F12 as the level select button.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnContinueButtonPressed();
		}
		
		if (Input.GetKeyDown (KeyCode.F12))
		{
			OnLevelSelectButtonPressed();
		}
	}

	public void OnContinueButtonPressed()
	{
		Hide ();
	}

	public void OnSettingsButtonPressed()
	{
		settingsOverlay.Show();
	}

	public void OnNoAdsPressed()
	{
		noAdsOverlay.Show();
	}

	public void OnAdsRemoved()
	{
		adsOffButton.SetActive(false);
	}
}
