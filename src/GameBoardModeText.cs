/*
 * Chooses which counter to show at start: moves left if the current level has a positive move
 * count or no level is set, otherwise time left.
 */
using UnityEngine;
using AppBody;

public class GameBoardModeText : MonoBehaviour {
	public GameObject movesLeft;
	public GameObject timeLeft;
	
	// Use this for initialization
	void Start () {
		if (StateManager.currentLevel != null) {
			if (StateManager.currentLevel.moves > 0) {
				movesLeft.SetActive(true);
				timeLeft.SetActive(false);
			} else {
				movesLeft.SetActive(false);
				timeLeft.SetActive(true);
			}
		} else {
			movesLeft.SetActive(true);
			timeLeft.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
