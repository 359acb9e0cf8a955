/*
 * Drives the main menu, level map, target screen and fullscreen ad flow with Play's host commands.
 * It asserts on loaded scenes, shown text, game objects and queued analytics events. Tests set
 * progress through the static StateManager and reach screens with the helpers at the bottom: Won
 * records finished levels, ToMap enters the map as a returning player, and OpenLevel reaches a
 * target screen. Environment settings are set after Play.Start, which clears them.
 */
using System;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Common;
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	/// <summary>The main menu, the map, the target screen and the fullscreen ad screen.</summary>
	public class MenuTests
	{
		[Fact]
		public void MainMenuOpensSettingsNoAdsAndTheMapWhoseFirstPlayOpensLevelOne()
		{
			Play.Boot();
			Play.Do("tap SettingsButton");
			Play.WaitFor("Settings");
			Play.Do("wait 0.5", "tap ExitButton");
			Play.WaitFor("MainMenu");
			Play.Do("wait 0.5", "tap NoAdsButton");
			Play.WaitFor("NoAds");
			Play.Do("wait 0.5", "tap NoAdsCancelButton");
			Play.WaitFor("MainMenu");
			Play.Do("wait 0.5", "tap PlayButton");
			Play.WaitFor("Map");
			// With plays still 0, Play takes a first-time player through the Map to the level 1
			// tutorial, whose goal is match2.
			Play.WaitFor("TutorialScreen");
			Assert.Equal(1, StateManager.levelNumber);
			Assert.Equal("match2", StateManager.currentLevel.winCondition);
			Assert.Contains("mainMenuPlayFirstTime:google", Play.Events());
		}

		[Fact]
		public void OnlyTheFirstPlayEverOpensLevelOneAndEscapeGoesBackThenQuits()
		{
			Play.Boot();
			Play.Do("tap PlayButton");
			Play.WaitFor("TutorialScreen");
			Play.Do("quit");
			// The kept-prefs restart is the same device, now a returning player, so Play stays on
			// the Map for the 3 s checked below.
			Play.Start(keepPrefs: true);
			Play.Do("wait 6", "tap PlayButton");
			Play.WaitFor("Map");
			Play.Do("wait 3");
			Assert.Equal("Map", Application.loadedLevelName);
			Play.Do("key Escape");
			Play.WaitFor("MainMenu");
			Play.Do("wait 0.5", "key Escape");
			Assert.True(EngineHost.hasQuit);
			// Two runs each pressed Play once, and plays reads 2.
			Assert.Equal(2, PlayerPrefs.GetInt("plays"));
		}

		[Fact]
		public void MapButtonsShowLockNumberAndStarsAndAnOpenLevelLeadsToItsTargetScreen()
		{
			Play.Boot();
			// Levels 1 and 2 are won, so level 3 is the next open one and level 4 shows no number
			// and its inactive image.
			Won(3, 1);
			ToMap();
			string screen = Play.Show();
			Assert.Contains("text LevelNumber: 3", screen);
			Assert.DoesNotContain("text LevelNumber: 4", screen);
			Assert.Equal(new[] { "Stars3", "Stars1", "Stars0", "StarsInactive" }, new[] { Stars(1), Stars(2), Stars(3), Stars(4) });
			Assert.True(Level(4).inactiveImage.gameObject.activeSelf);
			Play.Do("drag 400,384 300,384 200,384", "wait 1", "tap Level_3");
			Play.WaitFor("TargetScreen");
			Assert.Equal(3, StateManager.currentLevel.number);
			Assert.Contains("mapLevelPressgoogle:0003", Play.Events());
		}

		[Fact]
		public void DraggingScrollsTheMapWithinItsBoundsWithoutOpeningLevels()
		{
			Play.Boot();
			Won(1, 1);
			ToMap();
			// The finger starts beside level 1 and is over it again when it lets go.
			Play.Do("drag 420,384 320,384 220,384", "wait 1");
			Assert.Equal("Map", Application.loadedLevelName);
			// A 200 px drag to the left moves the camera right to 1.5625 and opens no level.
			Assert.Equal(1.5625f, CameraX, 3);
			Play.Do("drag 220,300 320,300 420,300 520,300 620,300", "wait 1");
			// Dragging 400 px back stops at 0 instead of going past the start.
			Assert.Equal(0f, CameraX);
			for (int i = 0; i < 10; i++)
				Play.Do("drag 620,300 520,300 420,300 320,300 220,300 120,300 20,300");
			// Ten long leftward drags end at 55.2, where the camera stops moving.
			Assert.Equal(55.2f, CameraX, 3);
			Play.Do("tap Level_20", "wait 1");
			// Level 20 is not open, so tapping it keeps the Map.
			Assert.Equal("Map", Application.loadedLevelName);
		}

		[Fact]
		public void MarkerWalksToTheNextLevelAndThenOpensIt()
		{
			Play.Boot();
			Won(2, 2);
			StateManager.levelNumber = 2;
			ToMap();
			LevelButton next = Level(3);
			Assert.False(next.activeImage.gameObject.activeSelf);
			Play.Do("wait 11");
			Vector3 marker = GameObject.Find("MapMarker").transform.position;
			// After the walk the marker sits 0.8 above level 3's button at -9 on z, its x is saved
			// as mapMarkerX, and level 3 turns active.
			Assert.Equal(next.transform.position + new Vector3(0f, 0.8f, -9f), marker);
			Assert.Equal(marker.x, StateManager.mapMarkerX);
			Assert.True(next.activeImage.gameObject.activeSelf);
			Play.Do("tap MapMarker");
			Play.WaitFor("TargetScreen");
			Assert.Equal(3, StateManager.currentLevel.number);
		}

		[Fact]
		public void AfterALossTheMarkerStaysAndTheNextLevelStaysShut()
		{
			Play.Boot();
			Won(3, 3);
			StateManager.levelNumber = 3;
			// A last score of 100 reaches none of the level 3 targets, which is the loss the
			// LoseScreen reports.
			StateManager.currentLevel = new LevelData { number = 3, lastScore = 100, targets = new[] { 1500, 3000, 4500 } };
			EngineHost.LoadScene("LoseScreen");
			Play.Do("wait 3", "tap GameOverText");
			Play.WaitFor("Map");
			Play.Do("wait 11");
			// After the loss, highestLevel is 2, the marker stays on level 3 and level 4 stays
			// inactive.
			Assert.Equal(2, StateManager.highestLevel);
			Assert.Equal(Level(3).transform.position + new Vector3(0f, 0.8f, -9f), GameObject.Find("MapMarker").transform.position);
			Assert.True(Level(4).inactiveImage.gameObject.activeSelf);
			Play.Do("tap MapMarker");
			Play.WaitFor("TargetScreen");
			Assert.Equal(3, StateManager.currentLevel.number);
		}

		[Fact]
		public void NewStarsPopInOneByOneOverTheLevelJustWon()
		{
			Play.Boot();
			Won(3, 2);
			// Setting the burst level to 2 with 2 stars selects level 2's newStar2 effect, and the
			// map sets lastStarBurstLevel to -10 once it starts.
			StateManager.lastStarBurstLevel = 2;
			StateManager.currentLevel = new LevelData { number = 2, stars = 2 };
			ToMap();
			MapStarsController burst = Level(2).newStar2;
			Assert.True(burst.gameObject.activeSelf);
			Assert.False(Level(1).newStar3.gameObject.activeSelf);
			Assert.Equal(-10, StateManager.lastStarBurstLevel);
			Play.Do("wait 0.6");
			// The stars appear in turn: at 0.6 s only the first is on, and by 1.6 s the burst is
			// gone and starStates[3] shows.
			Assert.Equal(new[] { true, false }, burst.stars.Select(s => s.activeSelf));
			Play.Do("wait 1");
			Assert.False(burst.gameObject.activeSelf);
			Assert.True(Level(2).levelStars.starStates[3].gameObject.activeSelf);
		}

		[Fact]
		public void TargetScreenShowsTheLevelItsTargetObjectiveAndMovesThenPlays()
		{
			Play.Boot();
			Won(3, 3, 3);
			OpenLevel(4);
			string screen = Play.Show();
			Assert.Contains("text LevelNumber: LEVEL 4", screen);
			// The target uses a thousands separator, while MovesText shows a plain 1800 with the
			// 22 moves.
			Assert.Contains("text TargetValue: 1,800", screen);
			Assert.Contains("text ObjectiveText: Defrost Balloons", screen);
			Assert.Contains("text MovesText: score 1800 in 22 moves", screen);
			Assert.Equal(new[] { "frostedBalloon" }, Icons());
			Play.Do("tap PlayButton");
			Play.WaitFor("FullscreenAdScreen");
			Play.WaitFor("GameBoard");
		}

		[Fact]
		public void AfterARestartTheTargetScreenAndTheFriendsPaneShowTheSavedBest()
		{
			Play.Boot();
			Won(3, 3, 1);
			Play.Do("quit");
			Play.Start(keepPrefs: true);
			Play.Do("wait 6", "tap FacebookConnectButton", "wait 1", "tap CongratsContinueButton");
			OpenLevel(3);
			string screen = Play.Show();
			// 3,000 equals the highscore Won saved for level 3 (1000 × 3), and the friends pane
			// lists it at rank 1.
			Assert.Contains("text TargetValue: 3,000\n", screen);
			Assert.True(Play.Find<TargetScreenController>().oneStar.activeSelf);
			Assert.Contains("text SocialScore1: 3,000\ntext SocialRank1: 1\ntext SocialName1: Ann L.\n", screen);
		}

		[Fact]
		public void FromLevelSixAFullscreenAdPlaysBeforeTheBoardEvenIfItFails()
		{
			Play.Boot();
			Won(3, 3, 3, 3, 3);
			OpenLevel(6);
			UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Failed;
			// With timeSinceLastAd at 50, level 6 shows an ad; the forced Failed result still
			// reaches the board, logs adFinished and restarts the timer.
			StateManager.timeSinceLastAd = 50f;
			Play.Do("tap PlayButton");
			Play.WaitFor("FullscreenAdScreen");
			Play.WaitFor("GameBoard");
			Assert.Contains("adFinishedgoogle", Play.Events());
			Assert.True(StateManager.timeSinceLastAd < 2f);
		}

		[Fact]
		public void BannersFromLevelFiveFallBackToTheHouseAdWhenNoBannerLoads()
		{
			Play.Start();
			// With fill at 0 no banner loads; four wins show no house ad, but a fifth shows it on
			// the menu, the map and the board.
			Environment.SetEnvironmentVariable("POP_ADS_FILL", "0");
			Play.Do("wait 6");
			Assert.IsType<UnityAdsManager>(AdsManager.instance);
			Won(3, 3, 3, 3);
			ToMap();
			Assert.DoesNotContain("HouseAd", Play.Show());
			Won(3, 3, 3, 3, 3);
			Play.Do("key Escape");
			Play.WaitFor("MainMenu");
			Assert.Contains("HouseAd", Play.Do("wait 0.5", "show"));
			// The banner tries again in each later scene, and fails again.
			StateManager.levelNumber = 5;
			ToMap();
			Assert.Contains("HouseAd", Play.Do("wait 0.5", "show"));
			Play.Do("tap Level_5");
			Play.WaitFor("TargetScreen");
			Play.Do("wait 0.5", "tap PlayButton");
			Play.WaitFor("GameBoard");
			Assert.Contains("HouseAd", Play.Do("wait 0.5", "show"));
		}

		[Fact]
		public void TheValdeFenInstallerGetsGoogleInterstitialsAndNoPurchaseButtons()
		{
			Play.Start();
			Environment.SetEnvironmentVariable("POP_INSTALLER", "com.valdefen.android");
			Play.Do("wait 6");
			// This installer setting selects another ads manager and removes the no-ads, restore
			// and buy buttons.
			Assert.IsType<ValdeFenAdsManager>(AdsManager.instance);
			Assert.DoesNotContain("NoAdsButton", Play.Show());
			Play.Do("tap SettingsButton");
			Play.WaitFor("Settings");
			Play.Do("wait 0.5");
			Assert.DoesNotContain("RestoreButton", Play.Show());
			Play.Do("tap ExitButton");
			Play.WaitFor("MainMenu");
			Won(3, 3, 3, 3, 3);
			OpenLevel(6);
			Assert.DoesNotContain("BuyButton", Play.Do("tap WandButton", "show"));
			Play.Do("tap PlayButton");
			Play.WaitFor("FullscreenAdScreen");
			Play.WaitFor("GameBoard");
			Assert.Contains("adFinishedgoogle", Play.Events());

			// Tapping the ad leaves the game, which completes it; its close later changes nothing.
			ValdeFenAdsManager ads = (ValdeFenAdsManager)AdsManager.instance;
			// interstitial is private, so reflection reads it as the IAdListener whose callbacks
			// are fired by hand.
			FieldInfo interstitial = typeof(ValdeFenAdsManager).GetField("interstitial", BindingFlags.NonPublic | BindingFlags.Instance);
			int completed = 0, failed = 0;
			IAdListener shown = (IAdListener)interstitial.GetValue(ads);
			ads.ShowFullscreenAds(delegate { completed++; }, delegate { failed++; });
			EngineHost.Frame();
			shown.FireAdLeftApplication();
			Play.Do("wait 0.1");
			shown.FireAdClosed();
			Play.Do("wait 0.1");
			// Leaving the app completes the show once, the later close adds nothing, and an ad is
			// ready again.
			Assert.Equal(1, completed);
			Assert.True(ads.IsAdReady());

			// A show that waited for a load which failed is over: a later load shows nothing.
			Environment.SetEnvironmentVariable("POP_ADS_FILL", "0");
			ads.HideFullscreenAds();
			ads.ShowFullscreenAds(delegate { completed++; }, delegate { failed++; });
			Play.Do("wait 0.1");
			// With fill 0 the show fails; once loads work again an ad is ready but not shown, and
			// completed stays 1.
			Assert.True(failed > 0);
			Environment.SetEnvironmentVariable("POP_ADS_FILL", null);
			Play.Do("wait 0.5");
			Assert.True(ads.IsAdReady());
			Assert.False(ads.ShowingInterstitial);
			Assert.Equal(1, completed);
		}

		private static float CameraX
		{
			get { return Camera.main.transform.position.x; }
		}

		/// <summary>Levels 1, 2, ... won with these stars, as the win screen saves them.</summary>
		internal static void Won(params int[] stars)
		{
			// Level i+1 gets stars[i] and highscore 1000 × (i+1), so Won(3, 1) gives level 1 three
			// stars and 1000, and level 2 one star and 2000.
			for (int i = 0; i < stars.Length; i++)
			{
				StateManager.currentLevel = new LevelData { number = i + 1, stars = stars[i], highscore = 1000 * (i + 1) };
				StateManager.UpdateResultsForCurrentLevel();
			}
			StateManager.currentLevel = null;
		}

		/// <summary>From the main menu to the map, as someone who has played before.</summary>
		internal static void ToMap()
		{
			// At least one play makes PlayButton go to the Map, not the first-time tutorial; Max
			// keeps a higher count.
			StateManager.plays = Math.Max(StateManager.plays, 1);
			Play.Do("tap PlayButton");
			Play.WaitFor("Map");
			Play.Do("wait 0.2");
		}

		/// <summary>Taps an open level on the map, which starts centred on it.</summary>
		internal static void OpenLevel(int number)
		{
			// The map centres on levelNumber, so that level's button is on screen to tap.
			StateManager.levelNumber = number;
			ToMap();
			Play.Do("tap Level_" + number);
			Play.WaitFor("TargetScreen");
			Play.Do("wait 0.5");
		}

		private static LevelButton Level(int number)
		{
			return GameObject.Find("Level_" + number).GetComponent<LevelButton>();
		}

		private static string Stars(int number)
		{
			// Single throws unless exactly one star state is active.
			return Level(number).levelStars.starStates.Single(s => s.gameObject.activeSelf).name;
		}

		private static string[] Icons()
		{
			return Play.Find<TargetScreenController>().objectiveIcons.Where(i => i.activeSelf).Select(i => i.name).ToArray();
		}
	}
}
