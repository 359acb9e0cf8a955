/*
 * On the first run, it finds the map's level-1 button and waits until that button has data. Then
 * it starts the level. Update keeps polling until the data arrives.
 */
using UnityEngine;

public class FirstTimeThrougher : MonoBehaviour {

	private LevelButton _levelButton;
	private bool _waitForLevelData;

	void Start () {

		if (StateManager.firstTime)
        {
			// The flag is cleared before the search. If no button numbered 1 exists, the
			// auto-start is not tried again.
			StateManager.firstTime = false;
			
			LevelButton[] levelButtons = GameObject.FindObjectsOfType<LevelButton>();

			foreach(LevelButton levelButton in levelButtons)
			{
				if (levelButton.levelNumber == 1)
				{
					_levelButton = levelButton;
					WaitForLevelData();
					return;
				}
			}
		}
	}

	void WaitForLevelData ()
	{
		_waitForLevelData = true;
		
		// When the data is already present, the level starts in the same frame and Update never
		// polls.
		if(_levelButton.HasData())
		{
			_waitForLevelData = false;
			_levelButton.TransitionToLevel();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_waitForLevelData)
		{
			WaitForLevelData();
		}
	}
}
