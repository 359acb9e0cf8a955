/*
 * Drives the pop-up that offers a power-up for purchase. SetType fetches the purchase data for the
 * type from IAPManager and fills the title, icon, price and descriptions. It then either keeps the
 * buy layout or replaces the text with a locked notice and leaves only the cancel button. Both
 * buttons end in Hide, which calls Lock(0.2f) on the panel and reactivates the toucher.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchasePowerupOverlayController : MonoBehaviour
{
	public ButtonWithDelegate purchaseButton;
	public ButtonWithDelegate cancelButton;
	public BalloonToucher toucher;
	public IAPPanel iapPanel;
	public GameObject cancelPositionWith1Button;
	public GameObject cancelPositionWith2Buttons;
	public GameObject lockedIcon;
	public TextMesh titleMesh;
	public TextMesh descriptionMesh1;
	public TextMesh descriptionMesh2;
	public TextMesh priceMesh;
	public List<Sprite> icons;
	public List<Sprite> iconsSingle;
	public SpriteRenderer iconRenderer;
	public StateManager.PowerUp type;

	private PopIAPData _iap;

	// Use this for initialization
	void Start () {
		if (purchaseButton == null) {
			Debug.LogError(gameObject.name + " needs purchaseButton to be set.");
		}
		if (cancelButton == null) {
			Debug.LogError(gameObject.name + " needs cancelButton to be set.");
		}
		purchaseButton.func = OnPurchaseButtonDown;
		cancelButton.func = OnCancelButtonDown;
	}

	public void SetIconByName(string spriteName, bool locked)
	{
		// The locked icon is found by suffix: iconName "wand" on a locked type looks for a sprite
		// named "wandLocked", and with no matching sprite the renderer keeps its current sprite.
		if (locked) {
			spriteName += "Locked";
		}
		foreach (Sprite sprite in icons) {
			if (sprite.name == spriteName) {
				iconRenderer.sprite = sprite;
				return;
			}
		}
	}

	private void SetIAPInfo(PopIAPData popIAPData)
	{
		_iap = popIAPData;
		titleMesh.text = _iap.name;
		SetIconByName(_iap.iconName, StateManager.GetPowerUpLocked(_iap.type));
		priceMesh.text = _iap.price;
		descriptionMesh1.text = _iap.description;
		descriptionMesh2.text = _iap.description2;
	}
	
	public void SetType(StateManager.PowerUp powerUpType)
	{
		type = powerUpType;
		// Resets to the unlocked layout first because the overlay is reused, and a previous locked
		// type may have hidden the purchase button.
		purchaseButton.gameObject.SetActive(true);
		lockedIcon.SetActive(false);
		iconRenderer.gameObject.SetActive(true);

		SetIAPInfo(IAPManager.instance.GetIAPByType(type));
		if (StateManager.GetPowerUpLocked(type)) {
			titleMesh.text = "Locked";
			priceMesh.text = string.Empty;
			descriptionMesh1.text = "This power up is not yet unlocked.";
			descriptionMesh2.text = string.Empty;
			purchaseButton.gameObject.SetActive(false);
			cancelButton.transform.parent = cancelPositionWith1Button.transform;
			cancelButton.transform.localPosition = Vector3.zero;
		} else {
			cancelButton.transform.parent = cancelPositionWith2Buttons.transform;
			cancelButton.transform.localPosition = Vector3.zero;
		}
	}

	public void OnPurchaseButtonDown()
	{
		// Buys the item whose data the last SetType stored in _iap.
		IAPManager.instance.Purchase(_iap, null, null);
		Hide();
	}

	public void OnCancelButtonDown()
	{
		GA.API.Design.NewEvent("purchasePowerupCancelgoogle:" + type.ToString(), StateManager.currentLevel.number);
		Hide();
	}

	public void Show()
	{
		GA.API.Design.NewEvent("purchasePowerupScreenShowngoogle:" + type.ToString(), StateManager.currentLevel.number);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (iapPanel) {
			iapPanel.Lock(0.2f);
		}
		gameObject.SetActive(false);
		if (toucher != null) {
			toucher.gameObject.SetActive(true);
		}
	}
}
