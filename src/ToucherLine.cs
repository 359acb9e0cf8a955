using UnityEngine;

public class ToucherLine : MonoBehaviour {

	private SpriteRenderer _spriteRenderer;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void Draw (Vector3 from, Vector3 to, Color color) {
		// Connect Two points
		Vector3 center   = (to + from) * 0.5f;
		center.z = 1.0f;
		transform.position = center;
		float length     = Vector3.Distance(from, to);
		// Angle of the vector pointing from the end point back to the start point.
		float angle      = Mathf.Atan2(from.y - to.y,from.x - to.x) * Mathf.Rad2Deg;

		// Transform
		if (_spriteRenderer == null) {
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}
		// Reset scale and rotation first so the bounds width read below is the sprite's unscaled,
		// unrotated width.
		transform.localScale = Vector3.one;
		transform.rotation = Quaternion.identity;
		Quaternion targetRotation= Quaternion.Euler(Vector3.zero); 
		targetRotation.eulerAngles = new Vector3(0f, 0f, angle);
		// Stretch to span the gap: length 2 over width 0.5 gives 4.
		float scale      = length / _spriteRenderer.bounds.size.x;
		Vector3 localScale = transform.localScale;
		localScale.x = scale;
		transform.rotation         = targetRotation;
		transform.localScale       = localScale;
		_spriteRenderer.color      = color;
	}
}
