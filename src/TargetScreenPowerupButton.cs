/*
 * Power-up button on the target screen: it shows inactiveSprite when its power-up type is locked,
 * and a click opens the purchase overlay for that type.
 */
using UnityEngine;

public class TargetScreenPowerupButton : MonoBehaviour
{
	public PurchasePowerupOverlayController buyPowerUpOverlay;
	public StateManager.PowerUp type;
	public Sprite inactiveSprite;

	// Use this for initialization
	void Start()
	{
		if (StateManager.GetPowerUpLocked(type))
		{
			SpriteRenderer sp = gameObject.GetComponent<SpriteRenderer>();
			if (sp)
				sp.sprite = inactiveSprite;
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	void OnMouseDown()
	{
		// The overlay opens only when the installer name from AdsManager differs from the package
		// name compared here.
		if (AdsManager.instance.GetInstallerName() != "com.valdefen.android") {
			buyPowerUpOverlay.SetType(type);
			buyPowerUpOverlay.Show();
		}
	}
}
