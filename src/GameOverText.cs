using UnityEngine;
using AppBody;

public class GameOverText : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			// Only a tap that lands inside this object's 2D collider returns to the Map scene.
			if (this.collider2D.OverlapPoint(tapPoint)) {
				Application.LoadLevel("Map");
			}
		}
	}
}
