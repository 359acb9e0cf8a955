using UnityEngine;

public class AdsPrice : MonoBehaviour 
{
	TextMesh _priceText;
	// Use this for initialization
	void Start () 
	{
		_priceText = GetComponent<TextMesh>();
		// Reads the localized store price of the ad-removal product once at start; a later price
		// change is not shown.
		_priceText.text = IAPManager.instance.GetIAPBySKU("com.melvelor.pop.ads").price;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
