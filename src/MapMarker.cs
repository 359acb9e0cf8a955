/*
 * Moves the map marker from its last saved position (StateManager.mapMarkerX/Y) toward the button
 * of the level after StateManager.highestLevel. Three sparkles rotate and pulse at that target. If
 * Start finds the marker away from the target, it treats the move as travel to a newly unlocked
 * level: the button stays inactive until arrival, then two star bursts spawn, the button turns
 * active and the audio plays. The position is saved every frame, so travel resumes from there.
 * Tapping the marker opens the level only when it is not travelling and the map camera is not
 * being dragged.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour {
	bool _waitForLoad = true;
	Vector3 currentTarget;
	int _levelNumber;
	LevelButton _levelButton;
	bool _travellingToNewScene;
	SpriteRenderer sparkleRenderer, sparkleRenderer2, sparkleRenderer3;
	public GameObject starBurst;
	public GameObject sparkle, sparkle2, sparkle3;
	float alpha1 = 1, alpha2 = 0.2f, alpha3=0.3f;
	Color col = new Color(1,1,1,1);
	MapCamera _mapCamera;
	
	/// <summary>
	/// World units per second for MoveTowards; a 1.5 unit trip takes 2 s.
	/// </summary>
	float _speed = 0.75f;
	
	// Use this for initialization
	void Start () {
		_levelNumber = StateManager.highestLevel;
		LevelButton[] levelButtons = FindObjectsOfType<LevelButton>();
		_mapCamera = FindObjectOfType<MapCamera>();
		
		foreach(LevelButton button in levelButtons)
		{
			// The target is the button numbered highestLevel + 1; if none exists, currentTarget
			// stays at the zero vector.
			if(button.levelNumber == _levelNumber + 1)
			{
				currentTarget = button.transform.position;
				currentTarget.z = -9;
				currentTarget.y += 0.8f;
			}
		}
			// The sparkles sit 0.75 below the marker target, which is 0.05 below the button
			// centre, and they keep their own z.
			Vector3 offset = new Vector3(0, -0.75f);
			offset.x += currentTarget.x;
			offset.y += currentTarget.y;
			offset.z = sparkle.transform.position.z;
			sparkle.transform.position = offset;
			sparkle2.transform.position = offset;
			sparkle3.transform.position = offset;
		
		sparkleRenderer = sparkle.GetComponent<SpriteRenderer>();
		sparkleRenderer2 = sparkle2.GetComponent<SpriteRenderer>();
		sparkleRenderer3 = sparkle3.GetComponent<SpriteRenderer>();
		
		transform.position = new Vector3(StateManager.mapMarkerX, StateManager.mapMarkerY, currentTarget.z);
		float sqrMagnitude = Vector3.SqrMagnitude(transform.position-currentTarget);
		// A squared distance of 0.01 is a distance of 0.1 units.
		if(sqrMagnitude > 0.01f)
		{
			_travellingToNewScene = true;
			// _levelButton is only found in this branch, so when the marker starts at its target
			// OnMouseDown never opens a level.
			GameObject newLevelButton = GameObject.Find("Level_" + (_levelNumber+1));
			if(newLevelButton)
			{
				_levelButton = newLevelButton.GetComponent<LevelButton>();
				if(_levelButton)
				{
					_levelButton.activeImage.gameObject.SetActive(false);
					_levelButton.inactiveImage.gameObject.SetActive(true);
				}
			}
		}
		CheckForLoad();
	}
	
	// Update is called once per frame
	void Update () {
		sparkle.transform.Rotate(new Vector3(0,0,-40)*Time.deltaTime);
		sparkle2.transform.Rotate(new Vector3(0,0,37)*Time.deltaTime);
		sparkle3.transform.Rotate(new Vector3(0,0,-34)*Time.deltaTime);
		
		// Each alpha grows at its own rate and PingPong folds it into 0..1, so the sparkles fade
		// out of step; alpha1 at 1.4 shows 0.6.
		alpha1 += Time.deltaTime * 0.9f;
		alpha2 += Time.deltaTime * 0.8f;
		alpha3 += Time.deltaTime * 0.7f;
		col.a = Mathf.PingPong(alpha1, 1);
		sparkleRenderer.color = col;
		col.a = Mathf.PingPong(alpha2, 1);
		sparkleRenderer2.color = col;
		col.a = Mathf.PingPong(alpha3, 1);
		sparkleRenderer3.color = col;
		
		
		// The marker does not move until CheckForLoad sees StateManager.map set.
		if(_waitForLoad)
		{
			CheckForLoad();
			return;
		}
		// z is forced to -9, the same z given to currentTarget, so MoveTowards only covers the x/y
		// distance.
		transform.position = new Vector3(transform.position.x, transform.position.y, -9);
		Vector3 newPosition = Vector3.MoveTowards(transform.position, currentTarget, _speed * Time.deltaTime);
		transform.position = newPosition;
		StateManager.mapMarkerX = transform.position.x;
		StateManager.mapMarkerY = transform.position.y;
		if(_travellingToNewScene)
		{
			float sqrMagnitude = Vector3.SqrMagnitude(transform.position-currentTarget);
			if(sqrMagnitude < 0.01f)
			{
				_travellingToNewScene = false;
				GameObject burst = (GameObject) Instantiate(starBurst);
				burst.transform.position = transform.position;
				
				burst = (GameObject) Instantiate(starBurst);
				burst.transform.position = transform.position;

				
				if(_levelButton)
				{
					_levelButton.activeImage.gameObject.SetActive(true);
					_levelButton.inactiveImage.gameObject.SetActive(false);
				}
				if(audio != null)
				{
					audio.Play();
				}
			}
			else
			{
				// The button is kept inactive on every frame of the trip.
				if(_levelButton != null)
				{
					_levelButton.activeImage.gameObject.SetActive(false);
					_levelButton.inactiveImage.gameObject.SetActive(true);
				}
			}
		}
	}
	
	void CheckForLoad()
	{
		// Reloads the saved position once map data exists, then stops waiting.
		if(_waitForLoad && StateManager.map != null)
		{
			transform.position = new Vector3(StateManager.mapMarkerX, StateManager.mapMarkerY, currentTarget.z);
			_waitForLoad = false;
		}
	}
	
	void OnMouseDown()
	{
		if(!_travellingToNewScene && _mapCamera && !_mapCamera.grabbed && _levelButton)
		{
			_levelButton.TransitionToLevel();
		}
	}
}
