/*
 * Static game-wide state: level progress, power-up counts and locks, per-level results, mute flags
 * and the map marker position. Load reads each value from both PlayerPrefs and a remote save
 * manager and merges the two; Save writes them back, with some keys kept local only. Load has to
 * run before Save or any of the private getters, since it is the method that creates
 * _remoteSaveManager. The mute setters raise events so that listeners such as the sound pool
 * follow changes.
 */
using UnityEngine;
using System;
						using System.Collections.Generic;

public static class StateManager
{
	public const float AD_BREAK_DURATION = 30.0f;
	public static bool firstTime = false;
	public static bool showTutorial = true;
	public static LevelData currentLevel;
	public static LevelData tutorial;
	public static LevelData level;
	public static int levelNumber = 0;
	public static int highestLevel = 0;
	public static int plays = 0;
	public static bool awardedFreeWand;
	public static float timeSinceLastAd = 0f;
	public static float totalTime = 0f;
	public static MapData map;
	public static PowerUp newPowerUp = PowerUp.none;

	private static bool ads = true;

	private const float DEFAULT_MAP_MARKER_X = -1.294701f;
	private const float DEFAULT_MAP_MARKER_Y = -3.346006f;
	public static float mapMarkerX = DEFAULT_MAP_MARKER_X;
	public static float mapMarkerY = DEFAULT_MAP_MARKER_Y;

	public static List<LevelResult> levelResults = new List<LevelResult>();
	private static Dictionary<PowerUp, int> _powerUpCounts = new Dictionary<PowerUp, int>();
	/// <summary>
	/// Rainbow power-ups start locked and the wand unlocked; none has no entry, so GetPowerUpLocked
	/// reports it as locked.
	/// </summary>
	private static Dictionary<PowerUp, bool> _powerUpLocked = new Dictionary<PowerUp, bool>() {
		{PowerUp.rainbowBalloon, true},
		{PowerUp.rainbowStar, true},
		{PowerUp.rainbowMoon, true},
		{PowerUp.wand, false}
	};
	public static int lastStarBurstLevel = -10;

	private static bool _isMusicMute = false;
	private static bool _isSoundFxMute = false;

	private static CSRemoteSaveManager _remoteSaveManager;

	public static event MuteEvent OnMusicMute;
	public delegate void MuteEvent(bool mute);

	public static event MuteEvent OnSoundFxMute;

	public enum PowerUp
	{
		wand,
		rainbowBalloon,
		rainbowStar,
		rainbowMoon,
		none
	};

	public static bool GetAds()
	{
		return ads;
	}

	public static void SetAds(bool showAds)
	{
		ads = showAds;
	}

	public static int GetPowerUpCount(PowerUp powerUpType)
	{
		int count = 0;
		// A missing key leaves count at 0, so unknown power-ups read as zero.
		_powerUpCounts.TryGetValue(powerUpType, out count);
		return count;
	}

	public static void SetPowerUpCount(PowerUp powerUpType, int count)
	{
		if (_powerUpCounts.ContainsKey(powerUpType))
			_powerUpCounts[powerUpType] = count;
		else
			_powerUpCounts.Add(powerUpType, count);
	}

	public static bool GetPowerUpLocked(PowerUp powerUpType)
	{
		bool locked = true;
		// Missing entries count as locked.
		if (_powerUpLocked.TryGetValue(powerUpType, out locked))
			return locked;
		return true;
	}

	public static void SetPowerUpLocked(PowerUp powerUpType, bool locked)
	{
		if (_powerUpLocked.ContainsKey(powerUpType))
			_powerUpLocked[powerUpType] = locked;
		else
			_powerUpLocked.Add(powerUpType, locked);
	}

	public static void AddToPowerUpCount(PowerUp type, int increment)
	{
		int count = 0;
		_powerUpCounts.TryGetValue(type, out count);
		// Adds to the stored count, e.g. 3 plus an increment of 2 stores 5; a negative increment
		// lowers it.
		SetPowerUpCount(type, count + increment);
	}

	public static bool IsMusicMute() { return _isMusicMute; }
	public static bool IsSoundMute() { return _isSoundFxMute; }

	public static void SetMuteMusic(bool mute)
	{
		Debug.Log("SetMuteMusic " + mute);
		_isMusicMute = mute;
		if (OnMusicMute != null)
			OnMusicMute(mute);
	}
	
	public static void SetMuteSoundFx(bool mute)
	{
		Debug.Log("SetMuteSoundFx " + mute);
		_isSoundFxMute = mute;
		if (OnSoundFxMute != null)
			OnSoundFxMute(mute);
	}

	private static void SetInt(string key, int value, bool setRemote)
	{
		PlayerPrefs.SetInt(key, value);
		if (setRemote)
			_remoteSaveManager.SetInt(key, value);
	}

	private static void SetFloat(string key, float value, bool setRemote)
	{
		// Floats are kept locally as strings and read back with float.TryParse.
		PlayerPrefs.SetString(key, value.ToString());
		if (setRemote)
			_remoteSaveManager.SetFloat(key, value);
	}

	private static void SetBool(string key, bool value, bool setRemote)
	{
		// Bools are kept locally as "true" or "false"; TryGetBoolValue treats any other text as
		// false.
		PlayerPrefs.SetString(key, value.ToString().ToLower());
		if (setRemote)
			_remoteSaveManager.SetBool(key, value);
	}


	public static void Save()
	{
		SetInt("highestLevel", highestLevel, true);
		SetInt("levelNumber", levelNumber, true);
		SetInt("plays", plays, true);
		SetFloat("totalTime", totalTime, true);
		SetBool("ads", ads, true);
		SetBool("awardedFreeWand", awardedFreeWand, true);
		// The map marker and the mute flags are saved only to PlayerPrefs; the other keys also go
		// to remote storage.
		SetFloat("mapMarkerX", mapMarkerX, false);
		SetFloat("mapMarkerY", mapMarkerY, false);
		SetBool("musicMute", _isMusicMute, false);
		SetBool("soundFxMute", _isSoundFxMute, false);

		SetInt("wands", GetPowerUpCount(PowerUp.wand), true);
		SetInt("rainbowBalloons", GetPowerUpCount(PowerUp.rainbowBalloon), true);
		SetInt("rainbowStars", GetPowerUpCount(PowerUp.rainbowStar), true);
		SetInt("rainbowMoons", GetPowerUpCount(PowerUp.rainbowMoon), true);
		SetBool("rainbowBalloonLocked", GetPowerUpLocked(PowerUp.rainbowBalloon), true);
		SetBool("rainbowStarLocked", GetPowerUpLocked(PowerUp.rainbowStar), true);
		SetBool("rainbowMoonLocked", GetPowerUpLocked(PowerUp.rainbowMoon), true);

		foreach (LevelResult lr in levelResults)
		{
			// Keys follow the pattern level3highscore and level3stars, matching the names Load
			// scans for.
			SetInt("level" + lr.number + "highscore", lr.highScore, true);
			SetInt("level" + lr.number + "stars", lr.stars, true);

			Debug.Log(string.Format("saving level {0}: highscore: {1}, stars: {2}", lr.number, lr.highScore, lr.stars));
		}

		PlayerPrefs.Save();
		// The remote save runs after every key has been set.
		_remoteSaveManager.Save();
	}

	public static void Load()
	{
		// The remote manager is created once, on the first Load, and reused after that.
		if (_remoteSaveManager == null)
			_remoteSaveManager = CSRemoteSaveManager.Create();

		highestLevel = TryGetIntValue("highestLevel", 0);
		levelNumber = TryGetIntValue("levelNumber", 0);
		plays = TryGetIntValue("plays", 0);
		totalTime = TryGetFloatValue("totalTime", 0);
		SetAds(TryGetBoolValue("ads", true));
		awardedFreeWand = TryGetBoolValue("awardedFreeWand", false);
		float value;
		string valueString;
		// The marker is read only from PlayerPrefs; text that does not parse falls back to the
		// default position.
		valueString = TryGetValue("mapMarkerX", DEFAULT_MAP_MARKER_X.ToString());
		if (float.TryParse(valueString, out value))
			mapMarkerX = value;
		else
			mapMarkerX = DEFAULT_MAP_MARKER_X;
		valueString = TryGetValue("mapMarkerY", DEFAULT_MAP_MARKER_Y.ToString());
		if (float.TryParse(valueString, out value))
			mapMarkerY = value;
		else
			mapMarkerY = DEFAULT_MAP_MARKER_Y;
		_isMusicMute = TryGetBoolValue("musicMute", false);
		_isSoundFxMute = TryGetBoolValue("soundFxMute", false);

		SetPowerUpCount(PowerUp.wand, TryGetIntValue("wands", 0));
		SetPowerUpCount(PowerUp.rainbowBalloon, TryGetIntValue("rainbowBalloons", 0));
		SetPowerUpCount(PowerUp.rainbowStar, TryGetIntValue("rainbowStars", 0));
		SetPowerUpCount(PowerUp.rainbowMoon, TryGetIntValue("rainbowMoons", 0));
		SetPowerUpLocked(PowerUp.rainbowBalloon, TryGetBoolValue("rainbowBalloonLocked", true));
		SetPowerUpLocked(PowerUp.rainbowStar, TryGetBoolValue("rainbowStarLocked", true));
		SetPowerUpLocked(PowerUp.rainbowMoon, TryGetBoolValue("rainbowMoonLocked", true));

		// Scans levels 1 to 999 in order and stops at the first with both score and stars at zero,
		// so any later levels are not loaded.
		for (int i = 1; i < 1000; i++)
		{
			int localHighscore = TryGetIntValue("level" + i + "highscore", 0);
			int localStars = TryGetIntValue("level" + i + "stars", 0);
			if (localHighscore != 0 || localStars != 0)
			{
				LevelResult levelResult = new LevelResult() { number = i, highScore = localHighscore, stars = localStars };
				AddLevelResult(levelResult);
			}
			else
				break;
		}
	}

	/// <summary>
	/// A result for a level already in the list is merged into the existing entry; otherwise it is
	/// appended at the end.
	/// </summary>
	private static void AddLevelResult(LevelResult levelResult)
	{
		foreach (LevelResult lr in levelResults)
		{
			if (lr.number == levelResult.number)
			{
				lr.Merge(levelResult);
				return;
			}
		}

		levelResults.Add(levelResult);
	}

	public static void UpdateResultsForCurrentLevel()
	{
		if (currentLevel != null)
		{
			// highestLevel is raised only for a won level, even a special one with a negative number;
			// those are then skipped.
			if (currentLevel.stars > 0)
				highestLevel = Mathf.Max(currentLevel.number, highestLevel);
			// Levels with negative numbers leave no stored result and do not trigger a save.
			if (currentLevel.number < 0)
			{
				//this is not a normal level
				return;
			}
			LevelResult levelResult = new LevelResult() { number = currentLevel.number, highScore = currentLevel.highscore, stars = currentLevel.stars };
			AddLevelResult(levelResult);
			Save();
		}
	}

	public static string NumberToLevelName(int number)
	{
		// Pads the number to three digits, e.g. 7 becomes "Pop 007".
		return "Pop " + number.ToString("D3");
	}

	public static int GetStarCountForLevel(int level)
	{
		// Looks up by position, not by level number: level n reads entry n-1, which matches while
		// the list holds levels 1, 2, 3 and so on in order, as Load builds it.
		int index = level - 1;
		if (index >= 0 && index < levelResults.Count)
			return levelResults[index].stars;
		else
			return 0;
	}

	public static int GetHighscoreForLevel(int level)
	{
		int index = level - 1;
		if (index >= 0 && index < levelResults.Count)
			return levelResults[index].highScore;
		else
			return 0;
	}

	private static int TryGetIntValue(string key, int defaultValue)
	{
		int localValue = defaultValue;
		if (PlayerPrefs.HasKey(key))
			localValue = PlayerPrefs.GetInt(key);
		int remoteValue = _remoteSaveManager.GetInt(key, defaultValue);
		Debug.Log(string.Format("loaded int {0}: local:{1}, remote:{2}, default:{3}", key, localValue, remoteValue, defaultValue));
		// The larger of the local and remote values wins, e.g. local 12 and remote 9 give 12; with
		// neither present both equal the default.
		return Mathf.Max(localValue, remoteValue);
	}

	private static float TryGetFloatValue(string key, float defaultValue)
	{
		float localValue = defaultValue;
		float parsedValue;
		if (PlayerPrefs.HasKey(key) && float.TryParse(PlayerPrefs.GetString(key), out parsedValue))
			localValue = parsedValue;
		float remoteValue = _remoteSaveManager.GetFloat(key, defaultValue);
		Debug.Log(string.Format("loaded float {0}: local:{1}, remote:{2}, default:{3}", key, localValue, remoteValue, defaultValue));
		return Mathf.Max(localValue, remoteValue);
	}

	private static bool TryGetBoolValue(string key, bool defaultValue)
	{
		// The remote value is used if it agrees with the local one or differs from the default;
		// otherwise the local value is used. E.g. with a default of true, remote true and local
		// false give false, and remote false and local true also give false.
		bool remoteValue = _remoteSaveManager.GetBool(key, defaultValue);
		
		bool localValue = defaultValue;
		if (PlayerPrefs.HasKey(key))
		{
			string s = PlayerPrefs.GetString(key);
			localValue = (s == "true");
		}
		Debug.Log(string.Format("loaded bool {0}: local:{1}, remote:{2}, default:{3}", key, localValue, remoteValue, defaultValue));
		
		//if no remote data, return local data
		if (remoteValue == localValue || remoteValue != defaultValue)
			return remoteValue;
		else
			return localValue;
	}

	/// <summary>
	/// Reads the raw local string only; remote storage is not consulted.
	/// </summary>
	private static string TryGetValue(string key, string defaultValue)
	{
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key);
		else
			return defaultValue;
	}
}
