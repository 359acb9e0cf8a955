/*
 * Plays through the store and settings screens: the power-up purchase overlay, free power-up
 * unlocks, settings toggles and restore, no-ads bought from the menu and from the in-game quit
 * overlay, and the demo scenes. A purchase succeeds only after StoreStandIn.MarkPaid marks its
 * SKU, so a test can try it unpaid and then paid.
 */
using System;
using System.IO;
using OnePF;
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	/// <summary>Buying power-ups, power-up unlocks, settings, no ads and the demo scenes.</summary>
	public class ScreenTests
	{
		[Fact]
		public void PurchaseOverlayShowsThePowerUpAndGrantsItOnlyOncePaid()
		{
			Play.Boot();
			MenuTests.Won(3, 3);
			MenuTests.OpenLevel(3);
			// Levels 1 and 2 are won, so level 3's target screen with its power-up buttons is on
			// screen.
			string overlay = Play.Do("tap WandButton", "show");
			Assert.Contains("text PowerUpTitle: Magic Wand", overlay);
			Assert.Contains("text PowerUpDescription1: Make a balloon combine", overlay);
			Assert.Contains("text PowerUpPrice: $1.29", overlay);
			Assert.Equal("buyMagicWand", Play.Find<PurchasePowerupOverlayController>().iconRenderer.sprite.name);
			// Unpaid, Buy closes the overlay and grants nothing.
			Assert.DoesNotContain("BuyButton", Play.Do("tap BuyButton", "wait 0.5", "show"));
			Assert.Equal(0, StateManager.GetPowerUpCount(StateManager.PowerUp.wand));
			StoreStandIn.MarkPaid(IAPManager.SKU_MAGIC_WAND);
			Play.Do("tap WandButton", "tap BuyButton", "wait 0.5");
			// One paid purchase grants 5 wands and saves the count to the wands preference at
			// once, with no quit.
			Assert.Equal(5, StateManager.GetPowerUpCount(StateManager.PowerUp.wand));
			Assert.Equal(5, PlayerPrefs.GetInt("wands"));
			Assert.Contains("powerUpPurchasedgoogle:wand", Play.Events());
		}

		[Fact]
		public void LockedPowerUpsCannotBeBought()
		{
			Play.Boot();
			MenuTests.Won(3, 3);
			MenuTests.OpenLevel(3);
			// The rainbow star is not unlocked, so the overlay shows no price and only a Cancel
			// button.
			string overlay = Play.Do("tap RainbowStarButton", "show");
			Assert.Contains("text PowerUpTitle: Locked", overlay);
			Assert.Contains("text PowerUpDescription1: This power up is not yet unlocked.", overlay);
			Assert.DoesNotContain("PowerUpPrice", overlay);
			Assert.Contains("tap: CancelButton,", overlay);
			Assert.Equal("buyRainbowStarLocked", Play.Find<PurchasePowerupOverlayController>().iconRenderer.sprite.name);
			Assert.Equal("RainbowStarButtonInactive", GameObject.Find("RainbowStarButton").GetComponent<SpriteRenderer>().sprite.name);
			// Cancel closes the overlay; both showing and cancelling queue events naming the
			// power-up.
			Assert.DoesNotContain("CancelButton", Play.Do("tap CancelButton", "show"));
			Assert.Contains("purchasePowerupScreenShowngoogle:rainbowStar", Play.Events());
			Assert.Contains("purchasePowerupCancelgoogle:rainbowStar", Play.Events());
		}

		[Fact]
		public void ReachingLevelTenUnlocksTheRainbowBalloonThenContinuesToTheMap()
		{
			Play.Boot();
			// At level 10 the scene saves the rainbow balloon as unlocked, gives one, and sets it
			// as newPowerUp.
			StateManager.highestLevel = 10;
			EngineHost.LoadScene("PowerUpUnlocked");
			string screen = Play.Do("wait 0.5", "show");
			Assert.Contains("text PowerUpName: RAINBOW BALLOON", screen);
			// ContinueButton is absent at 0.5 s and is tapped after a further 1.5 s.
			Assert.DoesNotContain("ContinueButton", screen);
			Assert.Equal("false", PlayerPrefs.GetString("rainbowBalloonLocked"));
			Assert.Equal(1, PlayerPrefs.GetInt("rainbowBalloons"));
			Assert.Equal(StateManager.PowerUp.rainbowBalloon, StateManager.newPowerUp);
			Play.Do("wait 1.5", "tap ContinueButton");
			Play.WaitFor("Map");
		}

		[Fact]
		public void LevelFiveGivesOneFreeWandOnce()
		{
			Play.Boot();
			// At level 5 the scene moves on to the Map by itself; after two visits the count is 1
			// and awardedFreeWand is saved.
			for (int i = 0; i < 2; i++)
			{
				StateManager.highestLevel = 5;
				EngineHost.LoadScene("PowerUpUnlocked");
				Play.WaitFor("Map");
			}
			Assert.Equal(1, StateManager.GetPowerUpCount(StateManager.PowerUp.wand));
			Assert.Equal("true", PlayerPrefs.GetString("awardedFreeWand"));
		}

		[Fact]
		public void SettingsMuteMusicAndSoundLiveRestorePurchasesAndSaveOnQuit()
		{
			Play.Boot();
			Play.Do("tap SettingsButton");
			Play.WaitFor("Settings");
			Play.Do("wait 0.5");
			AudioSource music = GameObject.Find("music_menu_bgm").GetComponent<AudioSource>();
			Assert.False(music.mute);
			// Both toggles act at once: the menu music's AudioSource mutes and MusicOff shows
			// while Settings is still open.
			Play.Do("tap MusicButton", "tap SoundButton");
			Assert.True(music.mute);
			Assert.True(StateManager.IsSoundMute());
			Assert.True(GameObject.Find("MusicOff").activeSelf);
			// Restore reports success, keeps its button and hides the loading star.
			string restored = Play.Do("tap RestoreButton", "wait 0.2", "show");
			Assert.Contains("text RestoreStatusText: Purchases restored", restored);
			Assert.Contains("RestoreButton", restored);
			Assert.False(Play.Find<RestoreStatus>().loadingStar.activeSelf);
			Play.Do("tap ExitButton");
			Play.WaitFor("MainMenu");
			Play.Do("quit");
			// The mutes are saved on quit as lowercase "true", which is the only text Load reads
			// as true.
			Assert.Equal("true", PlayerPrefs.GetString("musicMute"));
			Assert.Equal("true", PlayerPrefs.GetString("soundFxMute"));
		}

		[Fact]
		public void SavedMusicMuteSilencesTheMusicAfterARestartUntilTurnedBackOn()
		{
			Play.Boot();
			Play.Do("tap SettingsButton");
			Play.WaitFor("Settings");
			Play.Do("wait 0.5", "tap MusicButton", "quit");
			Play.Start(keepPrefs: true);
			Play.Do("wait 6");
			AudioSource music = GameObject.Find("music_menu_bgm").GetComponent<AudioSource>();
			// The saved mute silences the menu music after the restart, and the Music button turns
			// it back on.
			Assert.True(music.mute);
			Play.Do("tap SettingsButton");
			Play.WaitFor("Settings");
			Play.Do("wait 0.5", "tap MusicButton");
			Assert.False(music.mute);
		}

		[Fact]
		public void NoAdsScreenShowsTheStorePriceAndTurnsAdsOffOnlyOncePaid()
		{
			Play.Boot();
			Play.Do("tap NoAdsButton");
			Play.WaitFor("NoAds");
			Assert.Contains("text AdsPrice: $4.49", Play.Do("wait 0.5", "show"));
			// Unpaid, the purchase is cancelled and the screen goes back to the menu.
			Play.Do("tap NoAdsBuyButton");
			Play.WaitFor("MainMenu");
			Assert.True(StateManager.GetAds());
			StoreStandIn.MarkPaid(IAPManager.SKU_ADS);
			Play.Do("tap NoAdsButton");
			Play.WaitFor("NoAds");
			Play.Do("wait 0.5");
			string thanks = Play.Do("tap NoAdsBuyButton", "wait 0.5", "show");
			// Paid, the screen switches to a thanks view, ads are off, and "false" is saved at
			// once.
			Assert.Contains("tap: ThanksButton", thanks);
			Assert.False(StateManager.GetAds());
			Assert.Equal("false", PlayerPrefs.GetString("ads"));
			Play.Do("tap ThanksButton");
			Play.WaitFor("MainMenu");
			Assert.DoesNotContain("NoAdsButton", Play.Do("wait 0.5", "show"));
		}

		[Fact]
		public void AdsStopInPlayOnceBoughtFromTheQuitOverlay()
		{
			Play.Start();
			// With fill at 0 no banner loads, so the house ad shows on the level 6 board.
			Environment.SetEnvironmentVariable("POP_ADS_FILL", "0");
			Play.Do("wait 6");
			MenuTests.Won(3, 3, 3, 3, 3);
			StateManager.currentLevel = new LevelData { number = 6, moves = 20, targets = new[] { 100, 200, 300 },
				colors = BalloonColors.ParseColors("r,g,b,y"), rows = new[] { "......", "......", "......", "......", "......", "......" } };
			EngineHost.LoadScene("GameBoard");
			Assert.Contains("HouseAd", Play.Do("wait 1", "show"));
			StoreStandIn.MarkPaid(IAPManager.SKU_ADS);
			// On the board, Back opens the quit overlay, whose no-ads button leads to the
			// already-paid purchase.
			Play.Do("tap BackButton", "tap QuitNoAdsButton", "wait 0.2", "tap NoAdsBuyButton", "wait 0.5");
			string screen = Play.Show();
			Assert.Contains("ThanksButton", screen);
			// The house ad leaves the board itself, and after thanks the quit overlay no longer
			// offers no ads.
			Assert.DoesNotContain("HouseAd", screen);
			Assert.DoesNotContain("QuitNoAdsButton", Play.Do("tap ThanksButton", "show"));
		}

		[Fact]
		public void AnalyticsExampleEndsWhenTheBallHitsTheFloorAndTheFaceTesterLoads()
		{
			Play.Boot();
			EngineHost.LoadScene("GA_Example");
			Play.Do("wait 2");
			Assert.NotNull(GameObject.Find("Ball"));
			Play.Do("wait 2");
			Assert.Null(GameObject.Find("Ball"));
			Assert.Contains("GameOver", Play.Events());
			// The count is taken here so that only exceptions from the face tester scene are
			// compared.
			int exceptions = EngineHost.exceptions.Count;
			EngineHost.LoadScene("CustardFaceTester");
			Play.Do("wait 1");
			Assert.Equal("CustardFaceTester", Application.loadedLevelName);
			Assert.Equal(exceptions, EngineHost.exceptions.Count);
		}

		[Fact]
		public void TheDemoScenesStartedByThemselvesQuitLeavingTheSavedGameAsItWas()
		{
			Play.Boot();
			// Progress is saved before the demos run, so the file compared below holds real game
			// data.
			StateManager.highestLevel = 9;
			Play.Do("quit");
			string saved = File.ReadAllText(Play.prefsPath);
			foreach (string scene in new[] { "GA_Example", "CustardFaceTester" })
			{
				Play.Start(scene, keepPrefs: true);
				Play.Do("wait 1", "quit");
				Assert.Empty(EngineHost.exceptions);
				// Each demo scene, started directly and quit, throws nothing and leaves the
				// preferences file text unchanged.
				Assert.Equal(saved, File.ReadAllText(Play.prefsPath));
			}
		}

		[Fact]
		public void ThePaddleMovedUnderTheBallKeepsItInPlay()
		{
			Play.Boot();
			EngineHost.LoadScene("GA_Example");
			// Three presses put the paddle at x 0 to one decimal, under the ball; 8 s later the
			// ball is still in play and no GameOver is queued.
			Play.Do("key RightArrow", "key RightArrow", "key RightArrow", "wait 8");
			Assert.NotNull(GameObject.Find("Ball"));
			Assert.Equal(0f, GameObject.Find("Paddle").transform.position.x, 1);
			Assert.DoesNotContain("GameOver", Play.Events());
		}
	}
}
