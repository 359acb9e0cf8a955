/*
 * Tracks the score and the remaining moves or time for one level, and decides when the level ends
 * and which screen follows. Level data comes from StateManager.currentLevel, retried every frame
 * until it exists. Other components report popped balloons through AddBalloons, and each frame
 * UpdateScorer scores that buffer and then clears it. Running out of moves or time calls
 * DoGameOver; the spawner then plays out its last moves, and after a timer the scene changes to a
 * win or lose screen or shows an out-of-moves offer. The offer's purchase or ad callbacks reset
 * the end state. DoFinalScoreSequence first converts leftover moves or time into bonus points.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class Scorer : MonoBehaviour {
	
	public ParticlePool particlePool;
	public VoiceOverController voiceOverController;
	public MovesText movesText;
	public ScoreText scoreText;
	public TextMesh gameModeText;
	public ScoreBar scoreBar;
	public GameObject outOfMovesPrefab;
    public BackgroundMusic backgroundMusic;
	
	/// <summary>
	/// The mode is picked by SetMovesRemaining: a level with fewer than one move runs in TIME_MODE.
	/// </summary>
	public const int MOVE_MODE = 0;
	public const int TIME_MODE = 1;
	
	private int _score;
	
	private int _movesRemaining;
	private float _timeRemaining;
    
    /// <summary>
    /// Set from outside; it sends the level to the loss path and blocks DoFinalScoreSequence.
    /// DoGameOver also uses it to skip the last-move phase.
    /// </summary>
    public bool bombExploded;

    public List<int> _targets;
    public List<ScoreTargetStar> scoreTargetStars;
    /// <summary>
    /// Start at the opposite extremes so the first target read replaces both. _highestTarget scales
    /// the score bar and star positions, and _lowestTarget is the pass mark.
    /// </summary>
    private int _highestTarget = int.MinValue;
    private int _lowestTarget = int.MaxValue;

    public BalloonSpawner spawner;
    /// <summary>
    /// Filled without duplicates by AddBalloons, scored in UpdateScorer and cleared at its end. Any
    /// early return from UpdateScorer keeps the buffer for a later frame.
    /// </summary>
    private List<Balloon> _poppedThisFrame = new List<Balloon>();
    
    public BalloonToucher toucher;
    
    /// <summary>
    /// Bonus counters set by other code. GetExtraScore reads them and ClearExtraScoreCounts resets
    /// them after every AddScore.
    /// </summary>
    public bool rainbowFormed;
    public bool moonFormed;
    public bool starFormed;
    public int butterfliesReleased;
    public int bombsDisarmed;
    public int iceShattered;
    public int frostRemoved;
    private int _bonusMoves;
    private int _bonusTime;
    
    private GameObject _outOfMovesScreen;
    public bool gameOver;
    private bool _lastMoveFinished;
    private bool _finalScoreSequence;
    private float _finalScoreTimer;
    private VoiceOver.VOType _flavorType;
    private bool _flavorTextQueued;
    private float _lastMoveTimer;
    protected float _gameOverTimer;
    
    /// <summary>
    /// Stays true until LoadLevelData finds a current level, and UpdateScorer does nothing else
    /// while it is true.
    /// </summary>
    protected bool _waitForLevelLoad = true;
    private bool _flavorTextFinished = true;
    private float _flavorTextDelay;

    private float _levelDuration;
    private VoiceOver _activeFlavorText;

    private int mode;
    private bool _sceneHasChanged;

	void Start () {
		_score = 0;
		UpdateScoreText();
        
        LoadLevelData();

        AddBalloons(new List<Balloon>());
        
        // If no level was loaded yet, mode is still 0, which is MOVE_MODE, so the label reads
        // "moves".
        if (mode == MOVE_MODE) {
			if (gameModeText != null) {
				gameModeText.text = "moves";
			}
		} else {
			if (gameModeText != null) {
				gameModeText.text = "time";
			}
		}
	}
	
	/// <summary>
	/// Saves the score on the level object when the board is torn down, whether the level was won
	/// or lost.
	/// </summary>
	void OnDestroy() {
		if (StateManager.currentLevel != null) {
			StateManager.currentLevel.lastScore = _score;
		}
	}
    
    /// <summary>
    /// Sets moves before time because SetMovesRemaining picks the mode that UpdateTimeRemaining
    /// checks.
    /// </summary>
    protected virtual void LoadLevelData() {
        if (StateManager.currentLevel == null) {
            _waitForLevelLoad = true;
            return;
        }
        SetMovesRemaining(StateManager.currentLevel.moves);
        SetTimeRemaining(StateManager.currentLevel.time);
        SetTargets(StateManager.currentLevel.targets);
        _waitForLevelLoad = false;
    }
    
    /// <summary>
    /// Places each star along x in proportion to its target over the highest target. Example: with
    /// minPosX -2 and maxPosX 2, range is 8 and offset 4; a target of 500 out of 1000 lands at x 0
    /// and the highest target at x 4.
    /// </summary>
    private void SetTargets(int[] targets) {
        _targets = new List<int>(targets);

        for (int i = 0; i < scoreTargetStars.Count; i++) {
            int t = targets[i];
            _highestTarget = Mathf.Max(_highestTarget, t);
            _lowestTarget = Mathf.Min(_lowestTarget, t);
        }
        
        float range = (ScoreBar.maxPosX - ScoreBar.minPosX) * 2f;
        float offset = range * 0.5f;
        for (int i = 0; i < scoreTargetStars.Count; i++) {
            int t = _targets[i];
            ScoreTargetStar star = scoreTargetStars[i];
            star.SetTarget(t);
            
            Vector3 position = star.transform.position;
            float percent = (float)t / (float)_highestTarget;
            position.x = percent * range - offset;
            star.transform.position = position;
        }
    }
    
    private void SetMovesRemaining(int moves) {
        // Zero or negative moves mean the level is timed, so the moves counter is never shown.
        if (moves < 1) {
            mode = TIME_MODE;
        } else {
            mode = MOVE_MODE;
        }
        _movesRemaining = moves;
        UpdateMovesRemaining();
    }
    
    private void SetTimeRemaining(int time) {
        _timeRemaining = time;
        UpdateTimeRemaining();
    }
    
    private void UpdateMovesRemaining() {
        if (mode == MOVE_MODE) {
            movesText.SetText(_movesRemaining);
            // Pulses the counter for the last moves: 3, 2, 1 and below.
            if (_movesRemaining < 4) {
                Animator animator = movesText.GetComponent<Animator>();
                if (animator) {
                    animator.Play("GameBoardTimerPulse");
                }
            }
        }
    }
    
    private void UpdateTimeRemaining() {
        if (mode == TIME_MODE) {
            movesText.SetText(_timeRemaining);
        }
    }
    
    private void ShowScoreText(Vector3 position, string scoreString) {
        GameObject scoreTextParticle = particlePool.GetParticle("ScoreTextParticle");
        position.z = -1f;
        scoreTextParticle.transform.position = position;

        TextMesh scoreText = scoreTextParticle.GetComponent<TextMesh>();
        scoreText.text = scoreString;
        
        Animator animator = scoreTextParticle.GetComponent<Animator>();
        animator.enabled = true;
    }
    
    /// <summary>
    /// When the game is over, the text is marked finished without showing. Otherwise three flashes
    /// play at 0, 0.1 and 0.2 s, and the voice-over starts at 0.2 s with them.
    /// </summary>
    private void ShowFlavorText() {
        if (gameOver) {
            _flavorTextFinished = true;
            return;
        }
        
        GameObject crackleParticle = particlePool.GetParticle("ParticleFlash");
        crackleParticle.GetComponent<PooledParticle>().SetDelay(0f);
        crackleParticle.transform.position = new Vector3(0f, 0f, -1f);
        
        crackleParticle = particlePool.GetParticle("ParticleFlash");
        crackleParticle.GetComponent<PooledParticle>().SetDelay(0.1f);
        crackleParticle.transform.position = new Vector3(0f, 0f, -1f);
        
        crackleParticle = particlePool.GetParticle("ParticleFlash");
        crackleParticle.GetComponent<PooledParticle>().SetDelay(0.2f);
        crackleParticle.transform.position = new Vector3(0f, 0f, -1f);
        
        _activeFlavorText = voiceOverController.PlayRandomVoiceOver(0.2f, _flavorType);
    }

    private void UpdateVoiceOver() {
        if (!_flavorTextFinished) {
            if (_flavorTextDelay <= 0.0f) {
                if (_activeFlavorText != null) {
                    // The voice-over counts as finished once its renderer is disabled. This is
                    // only checked after the queue delay has run out.
                    _flavorTextFinished = !_activeFlavorText.GetComponent<Renderer>().enabled;
                }
            }
        }
    }
    
    void Update () {
        _levelDuration += Time.deltaTime;

        UpdateVoiceOver();
        UpdateScorer();
	}

    /// <summary>
    /// Runs once per frame in a fixed order: level load, final score sequence, countdown, last
    /// moves, scoring, flavor text, then the end transition.
    /// </summary>
    protected virtual void UpdateScorer()
    {
        if (_waitForLevelLoad) {
            LoadLevelData();
            return;
        }

        // The bonus conversion only advances while the spawner is still, so each starified balloon
        // settles first.
        if (_finalScoreSequence && !spawner.isMoving) {
            if (mode == TIME_MODE) {
                // Time drains five times faster here, and a bonus is given each time the rounded
                // second changes. Example: 2.6 rounds to 3; falling to 2.4 rounds to 2, so one
                // bonus second and one starified balloon.
                int time = Mathf.RoundToInt(_timeRemaining);
                _timeRemaining -= Time.deltaTime * 5f;
                int newTime = Mathf.RoundToInt(_timeRemaining);
                if (time != newTime) {
                    _bonusTime++;
                    spawner.StarifyOneRandomBalloon();
                }
                UpdateTimeRemaining();
                if (_timeRemaining < 0) {
                    // DoLastMove's result keeps the sequence running, so this branch repeats on
                    // still frames until it returns false.
                    _finalScoreSequence = spawner.DoLastMove();
                    spawner.Respawn();
                    DoGameOver();
                }
            }
            else if (mode == MOVE_MODE) {
                // The timer starts at 1 and drains at 5 per second, so one move converts every 0.2
                // s.
                _finalScoreTimer -= Time.deltaTime * 5f;
                if (_finalScoreTimer < 0) {
                    if (_movesRemaining > 0) {
                        _finalScoreTimer = 1f;
                        _movesRemaining--;
                        UpdateMovesRemaining();
                        _bonusMoves++;
                        spawner.StarifyOneRandomBalloon();
                    }
                    // Checked after the decrement, so the frame that spends the last move also
                    // ends the sequence.
                    if (_movesRemaining == 0) {
                        _finalScoreSequence = spawner.DoLastMove();
                        spawner.Respawn();
                        DoGameOver();
                    }
                }
            }

            return;
        }

        if (mode == TIME_MODE) {
            if (_timeRemaining > 0) {
                _timeRemaining -= Time.deltaTime;
                UpdateTimeRemaining();
            } else if (!gameOver) {
                DoGameOver();
            }

        }

        // After game over, waits half a second of still spawner, then plays last moves until
        // DoLastMove returns false. The timer is not reset, so later moves run on every still
        // frame.
        if (gameOver && !_lastMoveFinished && !spawner.isMoving) {
            _lastMoveTimer += Time.deltaTime;
            if (_lastMoveTimer > 0.5f) {
                bool didMove = spawner.DoLastMove();
                _lastMoveFinished = !didMove;
                spawner.Respawn();
            }
        }
        
        if (_poppedThisFrame.Count > 0) {
            AddScore(_poppedThisFrame);
            // Check for game over condition
            if (mode == MOVE_MODE && _movesRemaining <= 0) {
                DoGameOver();
            }
        }

        // Counts down every frame, so a queued text shows as soon as the spawner is still and the
        // delay is over.
        _flavorTextDelay -= Time.deltaTime;
        if (_flavorTextQueued) {
            if (!spawner.isMoving) {
                if (_flavorTextDelay <= 0.0f) {
                    _flavorTextQueued = false;
                    ShowFlavorText();
                }
            }
        }
        
        // _gameOverTimer starts at 1 in DoGameOver. _sceneHasChanged lets the transition below run
        // only once until a reset callback clears it.
        if (gameOver && _lastMoveFinished && !spawner.isMoving) {
            _gameOverTimer -= Time.deltaTime;

            if (_gameOverTimer < 0 && !spawner.isMoving && !_sceneHasChanged) {
                _sceneHasChanged = true;

                // Overwrites the stars with the current count, while DoGameOver only raises them.
                StateManager.currentLevel.stars = CountStars();
                StateManager.currentLevel.highscore = Mathf.Max(StateManager.currentLevel.highscore, _score);

                GA.API.Design.NewEvent("levelDurationgoogle:" + StateManager.currentLevel.numberString, _levelDuration);

                // The level is lost if the score is below the lowest target, if blockers remain,
                // or if a bomb exploded.
                if (_score < _lowestTarget || spawner.HasBlocker() || bombExploded) {
                    // A near miss is a score from 80% of the first target up to just under it.
                    // Example: with a first target of 1000, that is 800 to 999.
                    int nearMissLowerBound = (int) (StateManager.currentLevel.targets[0] * 0.8f);
                    int nearMissUpperBound = StateManager.currentLevel.targets[0];
                    bool tooCloseForFailure = (_score >= nearMissLowerBound) && (_score < nearMissUpperBound);
                    if ((StateManager.currentLevel.stars == 0 && tooCloseForFailure) || (spawner.GetBlockerCount() == 1 && !bombExploded)) {
                        // With no stars and a near miss, or exactly one blocker left and no bomb,
                        // more moves are offered instead of a loss. The return skips the buffer
                        // clear.
                        ShowGetMoreMovesScreen();
                        return;
                    }
                    else {
                        if (backgroundMusic) {
                            backgroundMusic.FadeOut();
                        }
                        GA.API.Design.NewEvent("levelFailgoogle:" + StateManager.currentLevel.numberString);
                        SceneLoader.instance.LoadLevel("LoseScreen", 0.5f);
                    }
                } else {
                    if (backgroundMusic) {
                        backgroundMusic.FadeOut();
                    }
                    GA.API.Design.NewEvent("levelSuccessgoogle:" + StateManager.currentLevel.numberString, _score);
                    SceneLoader.instance.LoadLevel("WinScreen", 0.5f);
                }
            }
        }   

        _poppedThisFrame.Clear();
    }

    /// <summary>
    /// Counts the targets reached. Example: with targets 1000, 2000 and 3000, a score of 2500 gives
    /// 2.
    /// </summary>
    private int CountStars() {
        int stars = 0;
        foreach (int target in _targets) {
            if (_score >= target) {
                stars++;
            }
        }
        return stars;
    }

    public void DoFinalScoreSequence() {
        if (!gameOver && !bombExploded) {
            // Disabling the toucher stops input. The timer at 1 makes the first move convert 0.2 s
            // later.
            toucher.gameObject.SetActive(false);
            _finalScoreSequence = true;
            _finalScoreTimer = 1f;
        }
    }

    public virtual void DoGameOver() {
        // A bomb marks the last move as done, so the last-move phase is skipped. The voice-over
        // only plays on the first call, and only if a special balloon remains.
        _lastMoveFinished = bombExploded;
        if (!gameOver && !_lastMoveFinished && spawner.HasSpecial()) {
            voiceOverController.PlayRandomVoiceOver(1, VoiceOver.VOType.FlavourGameOver);
        }
        
        int stars = CountStars();
        // Stars and highscore are only ever raised here. A new highscore that reaches the first
        // target also marks this level in lastStarBurstLevel.
        if (stars > StateManager.currentLevel.stars) {
            StateManager.currentLevel.stars = stars;
        }
        if (_score > StateManager.currentLevel.highscore) {
            StateManager.currentLevel.highscore = _score;
            if (_score >= StateManager.currentLevel.targets[0]) {
                StateManager.lastStarBurstLevel = StateManager.currentLevel.number;
            }
        }

        gameOver = true;
        // Reset on every call, so repeated calls restart the one-second wait.
        _gameOverTimer = 1f;
    }

    public virtual void BalloonsWerePopped() {

    }

	public virtual void MakeMove() {
		// Moves are only spent in MOVE_MODE. The game-over check for them happens in UpdateScorer.
		if (mode == MOVE_MODE) {
			_movesRemaining--;
			UpdateMovesRemaining();
		}
	}
    
    private void QueueFlavorText(VoiceOver.VOType queueType) {
        // A later call replaces the queued type, so only the latest flavor text plays.
        _flavorType = queueType;
        _flavorTextQueued = true;
        _flavorTextFinished = false;
    }
    
    private void OnBuyMoreMoves() {
        GA.API.Design.NewEvent("buyMoreMovesPurchasegoogle");
        
        PopIAPData iap = IAPManager.instance.GetIAPBySKU("com.melvelor.pop.moves");
        // The purchase result comes back through OnPurchaseComplete or OnPurchaseCancelled.
        IAPManager.instance.Purchase(iap, OnPurchaseComplete, OnPurchaseCancelled);
    }
    
    private void OnPurchaseCancelled(PopIAPData iap) {
        OnMoreMovesCancel();
    }
    
    private void OnPurchaseComplete(PopIAPData iap) {
        // Grants five moves and clears every end-of-level flag and timer, so UpdateScorer resumes
        // normal play. It then removes the offer screen.
        _movesRemaining = 5;
        UpdateMovesRemaining();
        gameOver = false;
        _lastMoveFinished = false;
        _finalScoreSequence = false;
        _finalScoreTimer = 0f;
        _lastMoveTimer = 0f;
        _gameOverTimer = 0f;
        _sceneHasChanged = false;
        
        Destroy(_outOfMovesScreen);
    }
    
    /// <summary>
    /// The end state is reset as soon as the ad starts. Moves are only granted later, in
    /// OnFinishedWatchingAd. The pause option asks the ad to pause the game while it shows.
    /// </summary>
    private void OnGetFreeMoves() {
        // PLAY AD
        ShowOptions options = new ShowOptions();
        options.resultCallback = OnAdsResult;
        options.pause = true;
        Advertisement.Show("pictureZone", options);
        
        GA.API.Design.NewEvent("buyMoreMovesFreegoogle");
        gameOver = false;
        _lastMoveFinished = false;
        _finalScoreSequence = false;
        _finalScoreTimer = 0f;
        _lastMoveTimer = 0f;
        _gameOverTimer = 0f;
        _sceneHasChanged = false;

        Destroy(_outOfMovesScreen);
    }

    private void OnAdsResult(ShowResult obj) {
        // Only Skipped counts as skipped, so both Finished and Failed results grant the moves.
        OnFinishedWatchingAd(obj == ShowResult.Skipped);
    }

    private void OnFinishedWatchingAd(bool skipped) {
        if (!skipped) {
            // Get free 5 moves and try again
            _movesRemaining = 5;
            UpdateMovesRemaining();
        }
        else {
            // Re-enters game over with _lastMoveFinished still false, so the last-move phase and
            // end transition run again.
            gameOver = true;
        }
    }
    
    private void OnMoreMovesCancel() {
        GA.API.Design.NewEvent("buyMoreMovesCancelgoogle");
        SceneLoader.instance.LoadLevel("LoseScreen", 0.333f);
    }
    
    private void ShowGetMoreMovesScreen() {
        GA.API.Design.NewEvent("buyMoreMovesShowngoogle");
        // The screen is created and wired once, then reused by later calls.
        if (_outOfMovesScreen == null) {
            _outOfMovesScreen = (GameObject)Instantiate(outOfMovesPrefab);
            OutOfMovesScreenController om = _outOfMovesScreen.GetComponent<OutOfMovesScreenController>();
            om.buyMovesButton.func = OnBuyMoreMoves;
            om.freeMovesButton.func = OnGetFreeMoves;
            om.cancelButton.func = OnMoreMovesCancel;
        }
        _outOfMovesScreen.GetComponent<OutOfMovesScreenController>().Show();
    }

    /// <summary>
    /// Multipliers add onto a base of 1 in AddScore.
    /// </summary>
    private float GetBonusMultiplier(int type) {
        switch(type) {
            case Balloon.SPECIAL_RAINBOW_STAR: return 0.2f;
            case Balloon.SPECIAL_RAINBOW: return 0.3f;
            case Balloon.SPECIAL_MOON: return 0.2f;
            case Balloon.SPECIAL_STAR: return 0.15f;
            default: return 0f;
        }
    }

    public virtual void AddScore(List<Balloon> balloons) {
        float popMultiplier = 1f;
        List<Balloon> removeable = new List<Balloon>();
        foreach(Balloon b in balloons) {
            if (b.type == Balloon.SPECIAL_RAINBOW || b.type == Balloon.SPECIAL_MOON || b.type == Balloon.SPECIAL_RAINBOW_STAR || b.type == Balloon.SPECIAL_STAR) {
                // Each special balloon adds its own share. Two rainbows give 1.6.
                popMultiplier += GetBonusMultiplier(b.type);
                removeable.Add(b);
            }
        }

        int bonus = GetExtraScore();
        // Base score grows with the square of the pop count plus the bonus, then scales by the
        // special multiplier. Example: 4 balloons, one rainbow, no bonus gives 5*16 = 80, times 1.3
        // = 104.
        int baseScore = 5 * balloons.Count * balloons.Count + bonus;
        int moveScore = (int)(baseScore * popMultiplier);

        // Pops that include a special balloon show no floating score text.
        if (removeable.Count > 0) {
        } else if (balloons.Count > 0 && balloons[0] != null) {
            ShowScoreText(balloons[0].transform.position, moveScore.ToString("N0"));
        }

        _score += moveScore;
        // Clearing as many balloons as the spawner spawned counts as a board clear. Otherwise 15
        // or more pops count as a great move.
        if (balloons.Count == spawner.spawnCount) {
            QueueFlavorText(VoiceOver.VOType.FlavourBoardClear);
            _flavorTextDelay = 0.1f;
        } else if (balloons.Count >= 15) {
            QueueFlavorText(VoiceOver.VOType.FlavourGreatMove);
            _flavorTextDelay = 0.1f;
        }
        
        UpdateScoreText();
        foreach (ScoreTargetStar star in scoreTargetStars) {
            star.SetScore(_score);
        }
        // Bonuses are paid once, into the first AddScore after they are set.
        ClearExtraScoreCounts();
    }

    /// <summary>
    /// Only one shape bonus counts, in the order rainbow, star, moon, even though moon pays more
    /// than star. Example: two butterflies and one ice shattered give 2500.
    /// </summary>
    private int GetExtraScore() {
        int bonus = 0;
        if (rainbowFormed) {
            bonus += 500;
        } else if (starFormed) {
            bonus += 300;
        } else if (moonFormed) {
            bonus += 400;
        }
        bonus += butterfliesReleased * 1000;
        bonus += bombsDisarmed * 1000;
        bonus += iceShattered * 500;
        bonus += frostRemoved * 500;
        bonus += _bonusTime * 1000;
        bonus += _bonusMoves * 1000;
        return bonus;
    }

    public virtual void AddBalloons(List<Balloon> balloons) {
        foreach (Balloon b in balloons) {
            // Skips balloons already buffered this frame, so each is scored once.
            if (_poppedThisFrame.IndexOf(b) == -1) {
                _poppedThisFrame.Add(b);
            }
        }
    }

    private void ClearExtraScoreCounts() {
        rainbowFormed = false;
        moonFormed = false;
        starFormed = false;
        butterfliesReleased = 0;
        bombsDisarmed = 0;
        iceShattered = 0;
        frostRemoved = 0;
        _bonusTime = 0;
        _bonusMoves = 0;
    }
    
    private void UpdateScoreText() {
        if (scoreText != null) {
            scoreText.SetText(_score);
        }
        
        // The bar fills toward the highest target and is capped at full. Example: 750 of 1000
        // gives 0.75.
        float barSize = Mathf.Min((float)_score / (float)_highestTarget, 1f);
        if (scoreBar != null) {
            scoreBar.SetSize(barSize);
        }
	} 
}
