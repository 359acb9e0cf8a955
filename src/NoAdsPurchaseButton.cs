/*
 * On tap, turns ads off, saves the state and loads the Thanks scene.
 */
using UnityEngine;

public class NoAdsPurchaseButton : MonoBehaviour {

	void OnMouseDown()
	{
		StateManager.SetAds(false);
		StateManager.Save ();
		SceneLoader.instance.LoadLevel("Thanks", 0.333f);
	}
}
