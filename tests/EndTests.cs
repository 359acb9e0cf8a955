/*
 * Plays short levels to their end and checks the outcome: stars by target, the reasons for losing,
 * the offer of more moves, and the win and lose screens. Levels come from BoardTests' Load and
 * Level helpers, brought in with using static; many use Rows, whose red pair at the bottom left
 * scores 20, with a single move, so the first drag ends the level. With LowTargets those 20 points
 * win two stars, with HighTargets they lose. Play.WaitFor waits for the named scene, while
 * Advertisement.nextResult and MarkPaid set how an ad or a purchase turns out.
 */
using OnePF;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Pop.Tests.BoardTests;

namespace Pop.Tests
{
	/// <summary>The end of a level: win, lose, the more-moves offer, and the win and lose screens.</summary>
	public class EndTests
	{
		/// <summary>
		/// A single pair's 20 passes 10 and 20 but not 30, which gives the two stars checked.
		/// </summary>
		private static readonly int[] LowTargets = { 10, 20, 30 };
		private static readonly int[] HighTargets = { 1000, 2000, 3000 };
		private static readonly string[] Rows = { "g b g b", "b g b g", "g b g b", "r r g b" };

		[Fact]
		public void RunningOutOfMovesEndsTheLevelWithStarsByTargets()
		{
			Play.Boot();
			Load(1, LowTargets, "y", Rows);
			// The one move pops the reds; the second drag, on the greens at (2,0),(2,1), comes
			// with no moves left and changes neither count.
			Play.Do("drag 0,0 1,0", "wait 2", "drag 2,0 2,1", "wait 0.5");
			Assert.Contains("text MovesText: 0\ntext ScoreText: 20\n", Play.Show());
			Play.WaitFor("WinScreen");
			Assert.Equal(2, StateManager.currentLevel.stars);
			Assert.Equal(20, StateManager.currentLevel.highscore);
			Assert.Contains("levelSuccessgoogle:0001", Play.Events());
		}

		[Fact]
		public void ALowScoreLosesButANearMissOrOneBlockerLeftOffersMoreMoves()
		{
			Play.Boot();
			Load(1, HighTargets, "y", Rows);
			Play.Do("drag 0,0 1,0");
			Play.WaitFor("LoseScreen");
			Assert.Contains("levelFailgoogle:0001", Play.Events());

			// 20 is within 80% of the first target: a near miss.
			Load(1, new[] { 25, 50, 75 }, "y", Rows);
			Play.Do("drag 0,0 1,0", "wait 5");
			Assert.Contains("BuyMovesButton, FreeMovesButton, GiveUpButton", Play.Show());
			Assert.Contains("buyMoreMovesShowngoogle", Play.Events());

			// Far from the target, but only one ice cube left.
			Load(1, HighTargets, "y", "i b g b", "b g b g", "g b g b", "r r g b");
			Play.Do("drag 0,0 1,0", "wait 5");
			Assert.Contains("BuyMovesButton, FreeMovesButton, GiveUpButton", Play.Show());
			// Five seconds on, the game is still on GameBoard, held there by the offer.
			Assert.Equal("GameBoard", Application.loadedLevelName);
		}

		[Fact]
		public void ATimedLevelEndsWhenTheTimeRunsOut()
		{
			Play.Boot();
			// No moves and 3 seconds: the MovesText shows the seconds left, 3 - 1 = 2 after one
			// second, and the pair's 20 beats LowTargets when the time runs out.
			StateManager.currentLevel = Level(0, LowTargets, "y", Rows);
			StateManager.currentLevel.time = 3;
			EngineHost.LoadScene("GameBoard");
			Play.Do("wait 1");
			Assert.Contains("text GameModeText: time", Play.Show());
			Assert.Contains("text MovesText: 2", Play.Show());
			Play.Do("drag 0,0 1,0", "wait 2.5");
			Assert.Contains("text ScoreText: 20\n", Play.Show());
			Play.WaitFor("WinScreen");
		}

		[Fact]
		public void SpecialsLeftWhenTheMovesRunOutFireInTheLastMovePhase()
		{
			Play.Boot();
			Load(1, HighTargets, "y", "g b g b", "b g b g", "*g* b g b", "r r g b");
			Play.Do("drag 0,0 1,0", "wait 1");
			// The last move is made; the star left on the board goes off by itself.
			Assert.Contains("g*", Grid());
			Play.Do("wait 2");
			Assert.DoesNotContain("*", Grid());
			// The star's points take the score past 20, and with HighTargets the level is still
			// lost.
			Assert.DoesNotContain("text ScoreText: 20\n", Play.Show());
			Play.WaitFor("LoseScreen");
		}

		[Fact]
		public void TheLastBlockerLeavingTurnsTheMovesLeftIntoBonusStars()
		{
			Play.Boot();
			// The butterfly at (1,2) is the only blocker; popping the greens at (0,3),(1,3) above
			// it frees it with four of the five moves left.
			Load(5, new[] { 100, 2000, 3000 }, "y", "g g b g", "b % b g", "g b g b", "b g b g");
			Play.Do("drag 0,3 1,3", "wait 0.5");
			// Input stops once the last blocker goes: no BalloonToucher is left in the scene.
			Assert.Null(Play.Find<BalloonToucher>());
			Play.Do("wait 3");
			Assert.Contains("text MovesText: 0", Play.Show());
			Assert.Contains("*", Grid());
			// Waits up to 40 seconds while the bonus stars go off.
			Play.WaitFor("WinScreen", 40f);
			// 1000 for the butterfly and 1000 for each of the four moves left.
			Assert.True(StateManager.currentLevel.lastScore >= 20 + 1000 + 4 * 1000);
		}

		[Fact]
		public void WatchingAnAdForMoreMovesGivesFiveMoves()
		{
			Play.Boot();
			Load(1, new[] { 25, 50, 75 }, "y", Rows);
			// The near-miss offer comes after the move; a watched ad restores 5 moves, and the
			// free-moves button is not offered again.
			Play.Do("drag 0,0 1,0", "wait 5", "tap FreeMovesButton", "wait 0.5");
			string screen = Play.Show();
			Assert.Contains("text MovesText: 5", screen);
			Assert.DoesNotContain("FreeMovesButton", screen);
			Play.Do("drag 0,0 1,0", "wait 1");
			Assert.Contains("text MovesText: 4", Play.Show());
		}

		[Fact]
		public void ASkippedAdGivesNoMovesBuyingNeedsPaymentAndGivingUpLoses()
		{
			Play.Boot();
			Load(1, new[] { 25, 50, 75 }, "y", Rows);
			// The next ad is skipped, so tapping FreeMovesButton leaves the moves at 0.
			Advertisement.nextResult = ShowResult.Skipped;
			Play.Do("drag 0,0 1,0", "wait 5", "tap FreeMovesButton", "wait 2");
			Assert.Contains("text MovesText: 0", Play.Show());
			// An unpaid purchase is cancelled, which gives up.
			Play.Do("tap BuyMovesButton");
			Play.WaitFor("LoseScreen");

			Load(1, new[] { 25, 50, 75 }, "y", Rows);
			// With the moves product marked paid, BuyMovesButton adds 5 moves and the free button
			// is no longer shown.
			StoreStandIn.MarkPaid("com.melvelor.pop.moves");
			Play.Do("drag 0,0 1,0", "wait 5", "tap BuyMovesButton", "wait 1");
			Assert.Contains("text MovesText: 5", Play.Show());
			Assert.DoesNotContain("FreeMovesButton", Play.Show());

			Load(1, new[] { 25, 50, 75 }, "y", Rows);
			Play.Do("drag 0,0 1,0", "wait 5", "tap GiveUpButton");
			Play.WaitFor("LoseScreen");
		}

		[Fact]
		public void WinScreenCountsUpTheScoreShowsStarsSavesTheResultAndGoesOn()
		{
			Play.Boot();
			Load(1, LowTargets, "y", "g b g b", "b g b g", "g b g b", "r r r b");
			// Three reds pop for 5 x 3 x 3 = 45, above all of LowTargets, so three stars.
			Play.Do("drag 0,0 1,0 2,0");
			Play.WaitFor("WinScreen");
			Play.Do("wait 0.5");
			Assert.Contains("text LevelValue: Level 1\n", Play.Show());
			// Half a second in, the score shown is still 0; it counts up to 45 within the next 4
			// seconds.
			Assert.Contains("text ScoreValue: 0\n", Play.Show());
			Play.Do("wait 4");
			Assert.Contains("text ScoreValue: 45\n", Play.Show());
			Assert.All(new[] { "Star1", "Star2", "Star3", "WinText", "PersonalBest" }, name => Assert.NotNull(GameObject.Find(name)));
			Assert.Equal(45, PlayerPrefs.GetInt("level1highscore"));
			Assert.Equal(3, PlayerPrefs.GetInt("level1stars"));
			Play.Do("tap NextButton");
			Play.WaitFor("Map");
			// NextButton moves on to level 2 and sets level to LevelDataParser.levels[2].
			Assert.Equal(2, StateManager.levelNumber);
			Assert.Same(LevelDataParser.levels[2], StateManager.level);
		}

		[Fact]
		public void LoseScreenSaysWhyShowsStarsEarnedAndOffersRetryWithTheMusicOrTheMap()
		{
			Play.Boot();
			// Level 6 (so Retry passes the fullscreen ad) with two ice cubes that stay: lost with two
			// stars, and too many blockers left for the more-moves offer.
			StateManager.currentLevel = Level(1, LowTargets, "y", "i b g i", "b g b g", "g b g b", "r r g b");
			StateManager.currentLevel.number = 6;
			EngineHost.LoadScene("TargetScreen");
			Play.Do("wait 0.5", "tap PlayButton");
			Play.WaitFor("GameBoard");
			Play.Do("wait 0.5", "drag 0,0 1,0");
			Play.WaitFor("LoseScreen");
			Play.Do("wait 0.5");
			// RetryButton is not shown half a second into the lose screen; two seconds later it
			// is.
			Assert.DoesNotContain("RetryButton", Play.Show());
			Play.Do("wait 2");
			string screen = Play.Show();
			Assert.Contains("text FailReason: You didn't smash the ice-cubes.\n", screen);
			Assert.Contains("text ScoreValue: 20\n", screen);
			Assert.NotNull(GameObject.Find("TwoStar"));
			Play.Do("tap RetryButton");
			// Retry passes through the fullscreen ad scene before the board comes back with the
			// game music playing.
			Play.WaitFor("FullscreenAdScreen");
			Play.WaitFor("GameBoard");
			Play.Do("wait 0.5");
			Assert.True(GameObject.Find("music_game_bgm").GetComponent<AudioSource>().isPlaying);
			Play.Do("drag 0,0 1,0");
			Play.WaitFor("LoseScreen");
			// Tapping GameOverText leads to the map.
			Play.Do("tap GameOverText");
			Play.WaitFor("Map");
		}
	}
}
