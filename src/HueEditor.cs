using UnityEngine;

/// <summary>
/// Runs in the editor as well, so slider changes recolour the sprite without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class HueEditor : MonoBehaviour {
	[Range(0, 1)]
	public float hue;
	[Range(0, 1)]
	public float saturation;
	[Range(0, 1)]
	public float value;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Color c = GetComponent<SpriteRenderer> ().color;
		c.r = hue;
		c.g = saturation;
		c.b = value;
		GetComponent<SpriteRenderer> ().color = c;
	}
}
