using UnityEngine;
using Facebook.MiniJSON;

public class BackButton : MonoBehaviour {

	public QuitOverlayController quitOverlay;
	public Scorer scorer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ShowQuitOverlay();
		}
	}

	/// <summary>
	/// Both the Escape key (Android back) and a tap on this object open the same overlay.
	/// </summary>
	void ShowQuitOverlay()
	{
		quitOverlay.Show();
	}

	void OnMouseDown() {
		ShowQuitOverlay();

	}
}
