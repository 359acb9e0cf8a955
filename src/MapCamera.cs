/*
 * Lets the player drag the map camera sideways. A dead zone must be crossed before a press counts
 * as a drag. After release the camera keeps momentum that decays, and its x is clamped between
 * _xMin and _xMax. Start places the camera on the button for StateManager.levelNumber, and every
 * frame writes the camera x into StateManager.map. MapData holds that saved x.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour {
	
	float _velocityMin = 0.1f;
	float _drag = 0.05f;
	float _xMax = 55.2f;
	/// <summary>
	/// Fraction of the viewport width the pointer must travel before a press becomes a drag; 0.1 is
	/// a tenth of the screen.
	/// </summary>
	float _deadZone = 0.1f;
	public const float DEFAULT_X = -0.9f;
	Vector3 _grabbedPosition;
	bool _grabbed = false;
	bool _grabbedLastUpdate = false;
	float _xVelocity=0;
	Vector3 _currentPosition;
	Vector3 _lastPosition;
	Camera _camera;
	float _xMin = 0;
	GameBoardCamera _gameBoardCamera;
	
	// Use this for initialization
	void Start () {
		_camera = Camera.main;
		_gameBoardCamera = _camera.GetComponent<GameBoardCamera>();
		// Created here because Update writes to StateManager.map every frame.
		if(StateManager.map == null)
		{
			StateManager.map = new MapData();
		}
		Vector3 levelPosition = new Vector3();
		int levelNumber = StateManager.levelNumber;
		LevelButton[] levelButtons = FindObjectsOfType<LevelButton>();
		// Only the x of the matching button is used; if no button matches, the camera goes to x 0.
		foreach(LevelButton levelButton in levelButtons)
		{
			if(levelButton.levelNumber == levelNumber)
			{
				levelPosition = levelButton.transform.position;
				levelPosition.z = -9;
				levelPosition.y += 0.5f;
			}
		}
		SetCameraX(levelPosition.x);

	}
	
	public bool grabbed
	{
		get {
			// Stays true for one frame after release, so the click that ends a drag (checked by
			// MapMarker.OnMouseDown) is not taken as a tap.
			return _grabbed || _grabbedLastUpdate;
		}
	}
	
	void SetCameraX(float xPosition)
	{
		Vector3 pos = _camera.transform.position;
		pos.x = xPosition;
		_camera.transform.position = pos;
	}
	
	// Update is called once per frame
	void Update () {
		_grabbedLastUpdate = _grabbed;
		if(Input.GetMouseButtonDown(0))
		{
			_grabbedPosition = _camera.ScreenToViewportPoint(Input.mousePosition);
			_currentPosition = _grabbedPosition;
			_lastPosition = _grabbedPosition;
		}
		_currentPosition = _camera.ScreenToViewportPoint(Input.mousePosition);
		if(!_grabbed && Input.GetMouseButton(0) && Mathf.Abs(_currentPosition.x - _grabbedPosition.x) > _deadZone)
		{
			_grabbed = true;
			_lastPosition = _currentPosition;
			
		}
		if(_grabbed)
		{
			// Converts the viewport delta into a per-second speed. Moving the pointer 0.01 of the
			// viewport to the right in a 0.02 s frame with size 5 gives (-0.01)*10/0.02 = -5, so
			// the camera moves left and the map follows the finger.
			_xVelocity = (_lastPosition.x - _currentPosition.x) * _gameBoardCamera.size * 2.0f / Time.deltaTime;
			_lastPosition = _currentPosition;
		}
		if(Input.GetMouseButtonUp(0))
		{
			_grabbed = false;
		}
		
		if(!_grabbed)
		{
			// After release, each frame keeps 95% of the speed, and once it drops below 0.1 it is
			// snapped to zero.
			_xVelocity = _xVelocity * (1-_drag);
			_camera.transform.Translate(_xVelocity*Time.deltaTime,0,0);
			if(_xVelocity != 0 && Mathf.Abs(_xVelocity)<_velocityMin)
			{
				_xVelocity = 0;
			}
		}
		else
		{
 			_camera.transform.Translate(_xVelocity*Time.deltaTime,0,0);
		}
		
		// Clamping runs after movement, so momentum can never carry the camera past either bound.
		if(_camera.transform.position.x < _xMin)
		{
			SetCameraX(_xMin);
		}
		
		if(_camera.transform.position.x > _xMax)
		{
			SetCameraX(_xMax);
		}
		
		StateManager.map.cameraXPosition = _camera.transform.position.x;
	}
}

public class MapData
{
	public float cameraXPosition = MapCamera.DEFAULT_X;
}
