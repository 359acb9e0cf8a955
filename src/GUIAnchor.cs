/*
 * Pins this object to an edge, corner or centre of the GUI camera's view, plus an offset. It keeps
 * its original z. Because of ExecuteInEditMode, it also updates in the editor. Start aligns once,
 * and Update re-aligns only when the camera's orthographic size changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIAnchor : MonoBehaviour {

	public SpriteAlignment alignment;
	public Camera guiCamera;
	public Vector3 offset = Vector3.zero;
	/// <summary>
	/// Captured once in Start and restored after each alignment, so draw depth is never altered.
	/// </summary>
	private float _zPosition;
	/// <summary>
	/// Last seen size. If the camera was missing at Start, this stays 0, so assigning a camera
	/// later triggers alignment on the next frame.
	/// </summary>
	private float _cameraSize;

	void Start () {
		_zPosition = transform.position.z;
		
		if (guiCamera != null) {
			_cameraSize = guiCamera.orthographicSize;
			DoAlignment();	
		} else {
			Debug.LogWarning("GUI Camera not set.");
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(guiCamera == null)
			return;
		
		// Only size changes are detected; a resolution change that keeps the orthographic size
		// does not re-align.
		if(	Mathf.Approximately(_cameraSize, guiCamera.orthographicSize) == false)
		{
			DoAlignment();
			_cameraSize = guiCamera.orthographicSize;
		}
	}

	/// <summary>
	/// Converts the screen corners to world space and takes the coordinates the alignment calls
	/// for. Centre axes use world 0, which matches the screen centre only when the camera sits at x
	/// 0, y 0. Example: size 5, 16:9, camera at the origin, so topRight is about (8.89, 5) and
	/// TopCenter gives (0, 5).
	/// </summary>
	void DoAlignment() {
	
		Vector3 bottomLeft = guiCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		bottomLeft.z = 0;
		Vector3 topRight = guiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		
		Vector3 alignedPosition = Vector3.zero;
		
		switch(alignment) {			
			case SpriteAlignment.TopLeft: alignedPosition = topRight; alignedPosition.x = bottomLeft.x; break; // top left
			case SpriteAlignment.TopCenter: alignedPosition = topRight; alignedPosition.x = 0; break; // top center
			case SpriteAlignment.TopRight: alignedPosition = topRight; break; // top right
			case SpriteAlignment.LeftCenter: alignedPosition = bottomLeft; alignedPosition.y = 0; break; // left center
			case SpriteAlignment.Center: alignedPosition = Vector3.zero; break; // center
			case SpriteAlignment.RightCenter: alignedPosition = topRight; alignedPosition.y = 0; break; // right center
			case SpriteAlignment.BottomLeft: alignedPosition = bottomLeft; break; // bottom left
			case SpriteAlignment.BottomCenter: alignedPosition = bottomLeft; alignedPosition.x = 0; break; // bottom center
			case SpriteAlignment.BottomRight: alignedPosition = bottomLeft; alignedPosition.x = topRight.x; break; // bottom right
		}
		
		alignedPosition += offset;
		// Restores the depth taken from the camera conversion.
		alignedPosition.z = _zPosition;

		transform.position = alignedPosition;
	}
}
