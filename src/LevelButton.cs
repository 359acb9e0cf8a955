/*
 * Drives one map button for a level. Until LevelDataParser has filled its static lists the button
 * shows its inactive look and polls each frame; once they exist it binds its LevelData and
 * optional tutorial, copies saved stars and high score into it, and turns active if unlocked. A
 * mouse release over its collider while the map camera is not grabbed hands the data to
 * StateManager and loads the tutorial or target screen. When this level is the last star burst
 * level, Start shows the matching new-star effect once.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {

	public int levelNumber;
	/// <summary>
	/// -1 means no tutorial; only values inside the tutorials list bind one.
	/// </summary>
	public int tutorialNumber = -1;

	/// <summary>
	/// Cleared after the first pass in which the level list exists, so binding is tried only once
	/// even when levelNumber is out of range.
	/// </summary>
	private bool _waitForData = true;

	private LevelData _levelData;

	private LevelData _tutorialData;

	private Camera _camera;

	private MapCamera _mapCamera;

	public SpriteRenderer activeImage;
	public SpriteRenderer inactiveImage;

	public StarDisplay levelStars;
	public TextMesh levelNumberText;

	public MapStarsController newStar1;
	public MapStarsController newStar2;
	public MapStarsController newStar3;

	/// <summary>
	/// While true, the normal star display is left alone so the new-star effect can show.
	/// </summary>
	private bool _isShowingNewStars = false;

	// Use this for initialization
	void Start () 
	{
		_camera = Camera.main;
		_mapCamera = _camera.GetComponent<MapCamera>();

		// Starts inactive so a button whose data is not ready shows no number or stars.
		ShowActive(false);

		if(StateManager.lastStarBurstLevel == levelNumber && StateManager.currentLevel != null)
		{
			if(StateManager.currentLevel.stars == 1)
				newStar1.gameObject.SetActive(true);
			if(StateManager.currentLevel.stars == 2)
				newStar2.gameObject.SetActive(true);
			if(StateManager.currentLevel.stars == 3)
				newStar3.gameObject.SetActive(true);

			_isShowingNewStars = true;
			
			// Reset so the burst plays only on the first map visit after finishing the level.
			StateManager.lastStarBurstLevel = -10;
		}

		CheckForLevelData();
		LoadSaveData();
	}

	private void LoadSaveData()
	{
		if(_levelData == null)
			return;
		_levelData.stars = StateManager.GetStarCountForLevel(levelNumber);
		_levelData.highscore = StateManager.GetHighscoreForLevel(levelNumber);
	}

	private bool _active = false;

	/// <summary>
	/// Unlocks the level once the previous level has any star, e.g. level 5 opens when level 4 has
	/// 1 star. The flag is cleared on the shared LevelData in LevelDataParser.levels, so it stays
	/// cleared for other readers of that list.
	/// </summary>
	private bool IsLocked()
	{
		if(StateManager.GetStarCountForLevel(levelNumber - 1) > 0)
		{
			_levelData.locked = false;
		}

		return _levelData.locked;
	}

	private void ShowActive(bool active)
	{
		if(active && !IsLocked())
		{
			_active = true;
			activeImage.gameObject.SetActive(true);
			inactiveImage.gameObject.SetActive(false);
			if(!_isShowingNewStars)
				levelStars.ShowState(StateManager.GetStarCountForLevel(levelNumber));
			levelNumberText.text = string.Format("{0}", levelNumber);
		}
		else
		{
			activeImage.gameObject.SetActive(false);
			inactiveImage.gameObject.SetActive(true);
			levelStars.ShowState(StarDisplay.STATE_INACTIVE);
			levelNumberText.text = string.Empty;
		}
	}

	public bool HasData()
	{
		return _levelData != null || _tutorialData != null;
	}

	private void CheckForLevelData()
	{
		// levelNumber indexes the parsed list directly, since the parser numbers levels from 0 in
		// XML order.
		if(_waitForData && _levelData == null && LevelDataParser.levels != null)
		{
			if(levelNumber < LevelDataParser.levels.Count)
			{
				_levelData = LevelDataParser.levels[levelNumber];
				LoadSaveData();
				ShowActive(true);
			}
			if(tutorialNumber >= 0 && tutorialNumber < LevelDataParser.tutorials.Count)
			{
				_tutorialData = LevelDataParser.tutorials[tutorialNumber];
			}

			_waitForData = false;
		}
	}

	/// <summary>
	/// A bound tutorial takes priority: currentLevel becomes the tutorial and the tutorial screen
	/// loads, while StateManager.level still holds the level data.
	/// </summary>
	public void TransitionToLevel()
	{
		StateManager.tutorial = _tutorialData;
		StateManager.level = _levelData;
		StateManager.levelNumber = levelNumber;

		GA.API.Design.NewEvent("mapLevelPress" + 
			"google" + ":" +
			StateManager.level.numberString);
		
		if(_tutorialData != null)
		{
			StateManager.currentLevel = _tutorialData;
			SceneLoader.instance.LoadLevel ("TutorialScreen",.333f);
		}
		else if(_levelData != null)
		{
			StateManager.currentLevel = _levelData;
			SceneLoader.instance.LoadLevel ("TargetScreen",.333f);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		CheckForLevelData();

		if(!_active)
			return;

		// grabbed is checked so that releasing a map drag over a button does not open the level.
		if(_mapCamera && !_mapCamera.grabbed && Input.GetMouseButtonUp(0))
		{
			Vector3 mousePos = _camera.ScreenToWorldPoint(Input.mousePosition);
			if(collider2D.OverlapPoint(mousePos))
			{
				TransitionToLevel();
			}
		}
	}
}
