/*
 * Shows restore-purchase progress: each Show method activates the panel, toggles the loading star
 * and sets the message, and only ShowLoading keeps the star visible.
 */
using UnityEngine;

public class RestoreStatus : MonoBehaviour {

	public GameObject loadingStar;
	public TextMesh statusText;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void ShowLoading()
	{
		Debug.Log ("restore loading");
		gameObject.SetActive (true);
		loadingStar.SetActive (true);
		statusText.text = "Restoring purchases...";
	}

	public void ShowSuccess()
	{
		Debug.Log ("restore success");
		gameObject.SetActive (true);
		loadingStar.SetActive (false);
		statusText.text = "Purchases restored";
	}

	public void ShowFailed()
	{
		Debug.Log ("restore failed");
		gameObject.SetActive (true);
		loadingStar.SetActive (false);
		statusText.text = "Unable to restore";
	}
}
