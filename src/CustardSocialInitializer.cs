/*
 * Logs at start-up whether CustardFace reports an authenticated Facebook session.
 */
using UnityEngine;

public class CustardSocialInitializer : MonoBehaviour {
	
	void Start () {
		if (CustardFace.Instance.IsAuthenticated ()) {
			Debug.Log ("Facebook is authenticated");
		}
    }



}
