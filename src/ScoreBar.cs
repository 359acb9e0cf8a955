/*
 * Start saves the bar's editor x scale as its maximum and collapses it to 0; SetSize then sets
 * scale and x position from a 0 to 1 fraction.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour {

	public static float minPosX = -1.464674f;
	public static float maxPosX = 0f;

	private float _rangePosX;
	private float _maxXScale = 0.5f;

	// Use this for initialization
	void Start ()
	{
		Vector3 scale = transform.localScale;
		_maxXScale = scale.x;
		scale.x = 0;
		transform.localScale = scale;

		_rangePosX = minPosX - maxPosX;
	}

	public void SetSize(float size)
	{
		Vector3 scale = transform.localScale;
		Vector3 position = transform.position;
		scale.x = size * _maxXScale;
		// E.g. size 0.5 gives x ≈ -0.732, and size 1 gives x = 0.
		position.x = _rangePosX * (1f - size);
		transform.localScale = scale;
		transform.position = position;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
