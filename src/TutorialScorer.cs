/*
 * Runs the tutorial board as a Scorer subclass: it loads the current level's win condition and its
 * texts, ends the round when MakeMove succeeds, and shows the next button after a delay.
 * LoadLevelData waits until StateManager.currentLevel is set, and UpdateScorer calls it again
 * until then. For "match2", any move wins. For "square", a move wins only if a rainbow balloon
 * exists; a copy of that balloon then glides to the origin before the lights appear.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialScorer : Scorer
{
	public GameObject lights;
	public TextMesh winConditionDesc;
	public TextMesh winConditionDescLine2;
	public TextMesh wellDoneLine;
	public GameObject nextButton;

	private GameObject rainbowBalloon;
	/// <summary>
	/// A value of -1 means no countdown is running; MakeMove sets it to 1.5 seconds, and it only
	/// counts down while the rainbow copy exists.
	/// </summary>
	private float _lightsTimer = -1.0f;
	private string winCondition = string.Empty;
	
	public override void AddBalloons (List<Balloon> balloons) {
	}
	
	public override void DoGameOver () {
	}
	
	/// <summary>
	/// Turns spawner tutorial mode back on once a rainbow special exists in the square lesson,
	/// undoing the false set in LoadLevelData.
	/// </summary>
	public override void BalloonsWerePopped () {
		if (winCondition == "square" && spawner.HasSpecialOfType(Balloon.SPECIAL_RAINBOW)) {
			spawner.tutorialMode = true;
		}
	}
	
	public override void MakeMove () {
		if (winCondition == "match2") {
			gameOver = true;
			_gameOverTimer = 1.0f;
			winConditionDesc.text = "Nice!";
			winConditionDescLine2.text = string.Empty;
		} else if (winCondition == "square") {
			// Replaces the first rainbow balloon with a plain sprite copy and hides the original's
			// sprite, so the copy can move while the real balloon stays put.
			rainbowBalloon = null;
			foreach (Balloon balloon in spawner.balloons) {
				if (balloon.type == Balloon.SPECIAL_RAINBOW) {
					rainbowBalloon = new GameObject("tempRainbowBalloon");
					SpriteRenderer oldSpriteRenderer = balloon.GetComponent<SpriteRenderer>();
					SpriteRenderer templalateSpriteRenderer = rainbowBalloon.AddComponent<SpriteRenderer>();
					templalateSpriteRenderer.sprite = oldSpriteRenderer.sprite;
					oldSpriteRenderer.enabled = false;
					rainbowBalloon.transform.position = balloon.transform.position;
					rainbowBalloon.transform.localScale = balloon.transform.localScale;
					rainbowBalloon.transform.rotation = balloon.transform.rotation;
					break;
				}
			}
			
			// With no rainbow balloon on the board, the move does not count and the lesson
			// continues.
			if (rainbowBalloon) {
				_lightsTimer = 1.5f;
				gameOver = true;
				_gameOverTimer = 1.0f;
				wellDoneLine.text = "Well done!";
				winConditionDesc.text = "Rainbow balloons can";
				winConditionDescLine2.text = "be joined to any balloon.";
			}
		}
	}
	
	protected override void UpdateScorer () {
		if (_waitForLevelLoad) {
			LoadLevelData();
		}

		if (gameOver) {
			_gameOverTimer -= Time.deltaTime;
			// After about one second, spawning stops and the next button appears; the timer keeps
			// falling, so both steps repeat on later calls.
			if (_gameOverTimer < 0) {
				spawner.enabled = false;
				nextButton.SetActive(true);
			}
		}
		
		if (rainbowBalloon) {
			// Moves the copy toward the world origin at 1.5 units per second and toward scale
			// (0.8, 0.8, 0.7) at 1.45 per second.
			rainbowBalloon.transform.position = Vector3.MoveTowards(rainbowBalloon.transform.position, Vector3.zero, 1.5f * Time.deltaTime);
			rainbowBalloon.transform.localScale = Vector3.MoveTowards(rainbowBalloon.transform.localScale, new Vector3(0.8f, 0.8f, 0.7f), 1.45f * Time.deltaTime);
			if (_lightsTimer > 0.0f) {
				_lightsTimer -= Time.deltaTime;
				// Fires once, on the call where the countdown crosses zero.
				if (_lightsTimer <= 0.0f) {
					lights.SetActive(true);
				}
			}
		}
	}
	
	protected override void LoadLevelData () {
		// A null level means the data is not ready yet; the flag makes UpdateScorer retry.
		if (StateManager.currentLevel == null) {
			_waitForLevelLoad = true;
		} else {
			_waitForLevelLoad = false;
			spawner.Spawn();

			winCondition = StateManager.currentLevel.winCondition;
			winConditionDesc.text = StateManager.currentLevel.winConditionDesc;
			winConditionDescLine2.text = StateManager.currentLevel.winConditionDesc2;
			wellDoneLine.text = string.Empty;
			// The square lesson starts with tutorial mode off until a rainbow balloon appears.
			if (winCondition == "square") {
				spawner.tutorialMode = false;
			}
		}
	}
}
