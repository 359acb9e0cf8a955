/*
 * Toggles music mute on each click. It reads the saved setting at start, saves every change
 * through StateManager and shows the matching on or off object.
 */
using UnityEngine;

public class SettingsMusicButton : MonoBehaviour {

    public GameObject on;
    public GameObject off;
    public bool value = true;

	// Use this for initialization
	void Start () {
        value = !StateManager.IsMusicMute();
        UpdateState();
	}

	void OnMouseDown () {
        value = !value;
        UpdateState();
	}

    private void UpdateState() {
        // value means music on, so the saved mute flag is its inverse.
        StateManager.SetMuteMusic(!value);
        if (value) {
            on.SetActive(true);
            off.SetActive(false);
            GA.API.Design.NewEvent("settingsMusicOngoogle");
        }
        else {
            on.SetActive(false);
            off.SetActive(true);
            GA.API.Design.NewEvent("settingsMusicOffgoogle");
        }
    }
}
