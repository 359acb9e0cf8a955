/*
 * Clicking copies StateManager.level into currentLevel, then loads the GameBoard scene.
 */
using UnityEngine;

public class TutorialNextButton : MonoBehaviour {

	private void OnMouseDown() {
		StateManager.currentLevel = StateManager.level;
		SceneLoader.instance.LoadLevel("GameBoard", 0.333f);
	}
}
