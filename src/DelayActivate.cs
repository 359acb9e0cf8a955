using UnityEngine;

public class DelayActivate : MonoBehaviour {
    public float delay = 1f;

    private bool _triggered;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Counts the delay field down each frame. Once it drops below zero, this turns on the
		// renderer and the 2D collider and stops counting.
		if (!_triggered) {
			delay -= Time.deltaTime;
			if (delay < 0) {
				if (renderer)
					renderer.enabled = true;
				if (collider2D)
					collider2D.enabled = true;
				_triggered = true;
			}
		}
	}
}
