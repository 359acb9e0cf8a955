using UnityEngine;

public class FacebookConnectButton : MonoBehaviour {

    private void Start() {
        // Hide button if the user is already authenticated with Facebook.
        if (CustardFace.Instance.IsAuthenticated()) {
            gameObject.SetActive(false);
        }
    }

    private void OnMouseDown() {
        if (!CustardFace.Instance.IsAuthenticated()) {
            Debug.Log ("Login pressed.");
            // Connect to Facebook, then hide button if the connection was successful.
            CustardFace.Instance.Login(OnOpenedSession);
        }
    }
    
    /// <summary>
    /// This also catches a sign-in completed somewhere other than this button.
    /// </summary>
    private void Update() {
        // Hide the button if the user is connected to Facebook.
        if (CustardFace.Instance.IsAuthenticated()) {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Event handler for the Facebook login event which occurs after a call to the Login method.
    /// </summary>
    private void OnOpenedSession (CustardFaceEvent e) {
        if (e.success) {
            // Friends are requested before the null check so they still load if the button was
            // destroyed before login returned. In that case Unity compares this to null.
            CustardFace.Instance.RequestFacebookFriends();
            // If the connection was successful, hide the button.
            if (this != null)
                gameObject.SetActive (false);
        }
    }

}
