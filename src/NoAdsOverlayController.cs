/*
 * Screen for buying ad removal. Start wires the three buttons and shows itself in SCREEN mode.
 * Purchase goes through IAPManager: success swaps to the thanks overlay and calls onAdsRemoved,
 * and cancel hides the screen. Hiding deactivates the object in OVERLAY mode or loads MainMenu in
 * SCREEN mode.
 */
using UnityEngine;

public class NoAdsOverlayController : MonoBehaviour {
	public ButtonWithDelegate purchaseButton;
	public ButtonWithDelegate cancelButton;
	public ButtonWithDelegate thanksButton;
	public GameObject thanksOverlay;
	public GameObject defaultOverlay;
	public Func onAdsRemoved;
	
	public delegate void Func();
	
	public enum NoAdsMode
	{
		OVERLAY,
		SCREEN
	}
	public NoAdsMode mode = NoAdsMode.SCREEN;
	
	// Use this for initialization
	void Start () {
		purchaseButton.func = OnPurchaseButtonPressed;
		cancelButton.func = OnCancelButtonPressed;
		thanksButton.func = OnThanksButtonPressed;
		
		if(mode == NoAdsMode.SCREEN)
		{
			Show ();
		}
	}
	
	void OnPurchaseButtonPressed()
	{		

		// This fixed SKU must be known to IAPManager for the purchase to be found.
		PopIAPData iap = IAPManager.instance.GetIAPBySKU("com.melvelor.pop.ads");
		IAPManager.instance.Purchase(iap, OnAdsPurchased, OnAdsCancelled);
	}
	
	void OnAdsPurchased(PopIAPData iap)
	{
		OnPurchaseAuthenticationComplete();
	}
	
	void OnAdsCancelled(PopIAPData iap)
	{
		OnCancelButtonPressed();
	}
	
	void OnPurchaseAuthenticationComplete()
	{
		ShowThanksMessage ();
	}
	
	void ShowThanksMessage()
	{
		GA.API.Design.NewEvent("noAdsThanksShowngoogle");
		thanksOverlay.SetActive(true);
		defaultOverlay.SetActive(false);
		// onAdsRemoved is optional and is called only after a successful purchase.
		if(onAdsRemoved != null)
			onAdsRemoved();
	}
	
	void OnCancelButtonPressed()
	{
		Hide();
	}
	
	void OnThanksButtonPressed()
	{
		Hide();
	}
	
	public void Show()
	{
		GA.API.Design.NewEvent("noAdsScreenShowngoogle");
		gameObject.SetActive(true);
		thanksOverlay.SetActive(false);
		defaultOverlay.SetActive(true);
	}
	
	void Hide()
	{
		switch(mode)
		{
		case NoAdsMode.OVERLAY:
			gameObject.SetActive(false);
			break;
		case NoAdsMode.SCREEN:
			SceneLoader.instance.LoadLevel("MainMenu", 0.333f);
			break;
		}
	}
}
