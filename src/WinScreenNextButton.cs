using System;
using UnityEngine;

/// <summary>
/// Moves on to the next level and its tutorial, then loads the power-up unlock scene.
/// </summary>
public class WinScreenNextButton : MonoBehaviour {
	void OnMouseDown() {
		StateManager.levelNumber++;
		StateManager.level = null;
		StateManager.tutorial = null;
		
		// Prepare stuff for the next game
		if (StateManager.levelNumber < LevelDataParser.levels.Count) {
			StateManager.level = LevelDataParser.levels[StateManager.levelNumber];
		}
		
		// Tutorials are looked up with the level number before the increment.
		if (StateManager.levelNumber - 1 < LevelDataParser.tutorials.Count) {
			StateManager.tutorial = LevelDataParser.tutorials[StateManager.levelNumber-1];
		}
		
        // Submit users to power up unlock scene
        SceneLoader.instance.LoadLevel("PowerUpUnlocked", 0.333f);
	}
}
