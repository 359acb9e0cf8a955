/*
 * Clicking this object loads the scene named in _gotoScene, but only while this component is
 * enabled.
 */
using UnityEngine;

public class TransitButton : MonoBehaviour {

	[HideInInspector]
	public string _gotoScene;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnMouseDown () {
		if (this.enabled) {
			SceneLoader.instance.LoadLevel(_gotoScene, 0.333f);
		}
	}
}
