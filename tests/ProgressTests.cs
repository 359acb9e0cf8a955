/*
 * Checks that progress survives a restart. Play.Start with keepPrefs reuses the preferences file,
 * so values saved on quit or pause are read back by the next run. It also checks how
 * StateManager.Load merges saved preferences with the defaults, and what LevelDataParser builds
 * from the levels and tutorials XML.
 */
using Pop.Host;
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	/// <summary>Job 2 (progress saved and loaded) and job 5 (level data).</summary>
	public class ProgressTests
	{
		[Fact]
		public void PlaysAndPlayTimeAreSavedOnQuitAndLoadedAtTheNextStart()
		{
			Play.Boot();
			// Quitting saves, and the kept-prefs restart reads plays as 1 and totalTime above 6 s,
			// since the boot alone waited 6 s of game time.
			Play.Do("tap PlayButton", "wait 1", "quit");
			Assert.True(EngineHost.hasQuit);

			Play.Start(keepPrefs: true);
			Play.Do("wait 1");
			Assert.Equal(1, StateManager.plays);
			Assert.True(StateManager.totalTime > 6f);
		}

		[Fact]
		public void PausingSavesPowerUpsAndLocksAndResumingSendsTheSessionTime()
		{
			Play.Boot();
			StateManager.AddToPowerUpCount(StateManager.PowerUp.wand, 2);
			StateManager.SetPowerUpLocked(StateManager.PowerUp.rainbowStar, false);
			// Pausing alone must save, with no quit; resuming then queues the session time event.
			Play.Do("pause");
			Assert.False(EngineHost.hasQuit);
			Play.Do("resume");
			Assert.Contains("sessionTimegoogle", Play.Events());

			Play.Start(keepPrefs: true);
			Play.Do("wait 1");
			Assert.Equal(2, StateManager.GetPowerUpCount(StateManager.PowerUp.wand));
			Assert.False(StateManager.GetPowerUpLocked(StateManager.PowerUp.rainbowStar));
			// rainbowMoon was never unlocked, so it loads as locked.
			Assert.True(StateManager.GetPowerUpLocked(StateManager.PowerUp.rainbowMoon));
		}

		[Fact]
		public void LoadMergesSavedValuesWithTheRemoteDefaults()
		{
			Play.Boot();
			PlayerPrefs.SetString("ads", "false");
			PlayerPrefs.SetString("musicMute", "True");
			PlayerPrefs.SetString("soundFxMute", "true");
			PlayerPrefs.SetInt("highestLevel", -3);
			PlayerPrefs.SetString("mapMarkerX", "not a number");
			// Only levels 1 and 3 get results, so level 2 is missing and the scan ends there with
			// one result.
			PlayerPrefs.SetInt("level1stars", 1);
			PlayerPrefs.SetInt("level3stars", 2);
			StateManager.Load();

			// A saved false beats the remote default true; only the exact text "true" reads as true.
			Assert.False(StateManager.GetAds());
			Assert.False(StateManager.IsMusicMute());
			Assert.True(StateManager.IsSoundMute());
			// Numbers take the larger of saved and remote, so progress never goes below the default.
			Assert.Equal(0, StateManager.highestLevel);
			// Unparsable text leaves mapMarkerX at -1.294701 instead of failing the load.
			Assert.Equal(-1.294701f, StateManager.mapMarkerX);
			// The level scan stops at the first level with no result.
			Assert.Single(StateManager.levelResults);
		}

		[Fact]
		public void LevelDataParserReadsTheLevelsAndTutorials()
		{
			Play.Boot();
			LevelDataParser parser = new GameObject("LevelDataParser").AddComponent<LevelDataParser>();
			parser.levelsXML = Build.Data("levels.xml");
			parser.tutorialsXML = Build.Data("tutorials.xml");
			Play.Do("wait 0.1");

			Assert.Equal(21, LevelDataParser.levels.Count);
			Assert.Same(LevelDataParser.levels[0], StateManager.currentLevel);
			LevelData level2 = LevelDataParser.levels[2];
			// Index 2 holds the level numbered "0002", zero-padded to four digits; it is locked,
			// while index 1 is not.
			Assert.Equal("0002", level2.numberString);
			Assert.Equal(20, level2.moves);
			Assert.True(level2.locked);
			Assert.False(LevelDataParser.levels[1].locked);
			Assert.Equal(new[] { 1200, 2400, 3600 }, level2.targets);
			Assert.Equal(new[] { BalloonColors.red, BalloonColors.green, BalloonColors.blue, BalloonColors.yellow }, level2.colors);
			// Rows are stored bottom row first.
			Assert.StartsWith(" g   g", level2.rows[0]);
			// Index 7 has moves 0 with time 60.
			Assert.Equal(0, LevelDataParser.levels[7].moves);
			Assert.Equal(60, LevelDataParser.levels[7].time);
			Assert.Equal("puzzle", LevelDataParser.levels[12].objectiveIcon);

			// Tutorials are parsed separately into two entries, the first a match2 goal with its
			// description.
			Assert.Equal(2, LevelDataParser.tutorials.Count);
			Assert.Equal("match2", LevelDataParser.tutorials[0].winCondition);
			Assert.Equal("Join two balloons", LevelDataParser.tutorials[0].winConditionDesc);
			Assert.Equal("square", LevelDataParser.tutorials[1].winCondition);
		}
	}
}
