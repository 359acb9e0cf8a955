/*
 * Pressing Escape loads the scene named by the TransitButton on this same GameObject, passing
 * 0.333f to LoadLevel.
 */
using UnityEngine;

public class TransitBackButton : MonoBehaviour {

	private TransitButton _transitButton;
	void Start () {
		_transitButton = GetComponent<TransitButton>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			SceneLoader.instance.LoadLevel(_transitButton._gotoScene, 0.333f);
		}
	}
}
