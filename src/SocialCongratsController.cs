using UnityEngine;

public class SocialCongratsController : MonoBehaviour {

    public ButtonWithDelegate continueButton;

	// Use this for initialization
	void Start () {
        // The continue button simply hides this panel.
        continueButton.func = Hide;
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
