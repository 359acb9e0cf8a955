/*
 * Animates a level result screen. Start reads the current level's score and stars, or uses a fixed
 * 200 and 3 when no level is set, submits the score if the player is signed in, and saves state.
 * Update then runs one phase at a time: a one-second start delay, a stepwise score count-up, one
 * star per interval on win screens, a single personal-best check, and finally the lose sounds on
 * screens that are not win screens. Counters and flags keep each phase running until it is done
 * before the next one begins.
 */
using System.Collections.Generic;
using UnityEngine;

public class WinScreenController : MonoBehaviour {
    /// <summary>
    /// This is the number of steps in the count-up; for example, 200 points over 20 divisions gives
    /// steps of 10.
    /// </summary>
    public float scoreDivisions = 20;
    public float scoreIncrementsDelay = 0.05f;
    public float starsIncrementsDelay = 0.5f;
    public bool isWinScreen = true;
    public TextMesh levelValue;
    public TextMesh levelValueShadow;
    public TextMesh scoreValue;
    public TextMesh scoreValueShadow;
    public List<GameObject> stars;
    public GameObject personalBest;
    public AudioSource normalWin;
    public AudioSource personalBestWin;
    public AudioSource scoreIncrements;
    public AudioSource starAppears;
    public AudioSource winChime;
    public AudioSource winStamp;
    public AudioSource loseChime;
    public AudioSource loseStamp;
    public GameObject starBurst;
    public GameObject winText;
    public GameObject lights;
    public TextMesh failReason;
    // Timers
    float _scoreCounter;
    float _scoreIncrement;
    float _finalScoreValue;
    /// <summary>
    /// The first step waits 0.1 s, and later steps wait scoreIncrementsDelay.
    /// </summary>
    float _incrementDelayTimer = 0.1f;
    int _finalStarValue;
    int _starsCounter;
    /// <summary>
    /// Because this starts at zero, the first star appears on the first frame of the star phase.
    /// </summary>
    float _starsTimer;
    /// <summary>
    /// Seconds that Update waits before any animation starts.
    /// </summary>
    float _startDelay = 1f;
    bool _loseSoundPlayed;
    bool _personalBestPlayed;
    float _personalBestDelay = 0.5f;

    void Start () {
		if (StateManager.currentLevel != null) {
	        StateManager.UpdateResultsForCurrentLevel();

			levelValue.text = "Level " + StateManager.currentLevel.number;
			levelValueShadow.text = "Level " + StateManager.currentLevel.number;
	        _finalScoreValue = StateManager.currentLevel.lastScore;
	        // A score of 0 gives a step of 0, but the count-up is then skipped because a counter
	        // of 0 is not below 0.
	        _scoreIncrement = _finalScoreValue / scoreDivisions;
	        scoreValue.text = "0";
			scoreValueShadow.text = "0";
	        _finalStarValue = StateManager.currentLevel.stars;

			// Submit high score
			LevelData currentLevelData = StateManager.currentLevel;
			if(CustardFace.Instance.IsAuthenticated()) {
				CustardFace.Instance.SubmitHighscoreForLevel( StateManager.NumberToLevelName(currentLevelData.number),
                                                                                            currentLevelData.lastScore);
			}
		} else {
	        _finalScoreValue = 200;
	        _scoreIncrement = _finalScoreValue / scoreDivisions;
	        _finalStarValue = 3;
		}

		// failReason is optional; when it is assigned, it shows the reason held by
		// TargetScreenController.
		if(failReason != null) {
			failReason.text = TargetScreenController.failReason;
		}

        StateManager.Save();
    }

    void Update() {
        if (_startDelay > 0) {
            _startDelay -= Time.deltaTime;
            return;
        }
		if (_scoreCounter < _finalScoreValue) {
            _incrementDelayTimer -= Time.deltaTime;
            if (_incrementDelayTimer < 0) {
                _scoreCounter += _scoreIncrement;

                // Clamping keeps float steps from overshooting, so with a score of 7 and steps of
                // 0.35 the text ends on exactly 7; the cheers play once, on the step that reaches
                // the score.
                if (_scoreCounter >= _finalScoreValue) {
                    if (isWinScreen) PlayCheers();
                    _scoreCounter = _finalScoreValue;
                }

                scoreIncrements.Play();
                _incrementDelayTimer = scoreIncrementsDelay;
				// N0 gives whole numbers with group separators, so 12345 shows as 12,345 in
				// cultures that group with commas.
				string scoreText = string.Format("{0:N0}", _scoreCounter);
                scoreValue.text = scoreText;
				scoreValueShadow.text = scoreText;
            }
		}
        else if (_starsCounter < _finalStarValue && isWinScreen) {
            _starsTimer -= Time.deltaTime; 
            if (_starsTimer < 0) {
                _starsTimer = starsIncrementsDelay;
                GameObject burst = (GameObject)Instantiate(starBurst);

                // The list is indexed by the counter, so stars needs at least as many entries as
                // the level's star count.
                stars[_starsCounter].SetActive(true);
                burst.transform.position = stars[_starsCounter].transform.position;
                starAppears.Play();

                _starsCounter++;
                // The chime, text and lights come on once with the last star, and a win with zero
                // stars skips this phase.
                if (_starsCounter == _finalStarValue) {
                    winChime.Play();
                    winText.SetActive(true);
                    lights.SetActive(true);
                }
            }
        }
        else if (isWinScreen && !_personalBestPlayed) {
            // Waits _personalBestDelay seconds after the stars finish, then checks only once.
            _personalBestDelay -= Time.deltaTime;
            if (_personalBestDelay < 0) {
                _personalBestPlayed = true;
                LevelData levelData = StateManager.currentLevel;
                if (levelData != null) {
                    // A last score that ties the stored high score also counts as a personal best,
                    // and each of the two objects is used only if it is assigned.
                    if (levelData.lastScore >= StateManager.GetHighscoreForLevel(levelData.number)) {
                        if (personalBest) {
                            personalBest.SetActive(true);
                        }
                        if (personalBestWin) {
                            personalBestWin.Play();
                        }
                    }
                }
            }
        }
        else if (!isWinScreen && !_loseSoundPlayed) {
            // Plays once, after the count-up finishes on a screen that is not a win screen.
            loseChime.Play();
            loseStamp.Play();
            _loseSoundPlayed = true;
        }
    }

    void PlayCheers() {
        normalWin.Play();
    }
}
