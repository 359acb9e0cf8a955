/*
 * Builds the menu-side scenes from code, laying out what a scene file would: each scene method
 * creates objects through Build, fills its components' fields as the inspector would, and hides
 * what the scene's controllers show later. Smaller builders make parts several scenes share: the
 * social pane, the power-up purchase overlay, and the settings and no-ads panels, which
 * GameBoard's quit overlay also builds in overlay mode. Build keeps one asset per type and name,
 * so every part asking for the same sprite or clip name gets the same object. Within a builder, a
 * later step often reads a field that an earlier one set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pop.Host
{
	public static partial class Scenes
	{
		/// <summary>Space between level buttons along the map, which scrolls x 0..55.2.</summary>
		private const float LevelSpacing = 2.85f;

		/// <summary>
		/// The one star-burst prefab is shared by every level button's new-star groups and by the
		/// marker. The marker sits at z -9, nearer than the level buttons at z 0.
		/// </summary>
		private static void Map()
		{
			Camera camera = Common();
			camera.gameObject.AddComponent<MapCamera>();
			LevelDataParser parser = Build.Add<LevelDataParser>("LevelDataParser");
			parser.levelsXML = Build.Data("levels.xml");
			parser.tutorialsXML = Build.Data("tutorials.xml");
			GameObject starBurst = StarBurst();
			// Twenty level buttons, LevelSpacing apart from x 0, so level 20 lands at 19 × 2.85 =
			// 54.15.
			for (int n = 1; n <= 20; n++)
				MapLevel(n, starBurst);
			MapMarker marker = Build.Add<MapMarker>("MapMarker", null, 0f, 0f, -9f);
			marker.gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("MapMarker");
			marker.gameObject.AddComponent<BoxCollider2D>();
			marker.gameObject.AddComponent<AudioSource>().clip = Build.Clip("markerArrive");
			marker.starBurst = starBurst;
			marker.sparkle = Build.Image("Sparkle1");
			marker.sparkle2 = Build.Image("Sparkle2");
			marker.sparkle3 = Build.Image("Sparkle3");
			Build.Add<FirstTimeThrougher>("FirstTimeThrougher");
			MapSocialPortraitLoader portraits = Build.Add<MapSocialPortraitLoader>("MapSocialPortraitLoader");
			// The player's portrait frame rides 0.9 above the marker. It is deactivated only after
			// the portrait is made inside it, so both start hidden while the loader still holds
			// the portrait.
			GameObject meFrame = Build.Object("MePortraitFrame", marker.gameObject, 0f, 0.9f, -0.1f);
			portraits.mePortrait = Portrait("MePortrait", meFrame, 0f, 0f);
			meFrame.SetActive(false);
			// The friend portrait is built into the prefab itself, so each copy made from it
			// carries its own SocialPortrait image.
			portraits.portraitPrefab = Build.Prefab("FriendPortrait");
			Portrait("FriendPortraitImage", portraits.portraitPrefab, 0f, 0f);
			// Parenting the anchored back button to the camera keeps it on screen as the map
			// camera moves along the levels.
			GameObject back = BackTo("MainMenu", camera);
			back.transform.parent = camera.transform;
			Music("music_menu");
			Ads();
			// GameObject.Find looks the ad container up by name, so Ads must run first to create
			// an object called GoogleAdContainer.
			GameObject.Find("GoogleAdContainer").transform.parent = camera.transform;
		}

		/// <summary>Level N's button: lock and open images, stars, number, and the new-star bursts after a win.</summary>
		private static void MapLevel(int n, GameObject starBurst)
		{
			// The (Transform)null cast picks one Object overload, since a bare null fits both. Odd
			// levels sit at y -1.5 and even ones at 0.5: level 1 at (0, -1.5), level 2 at (2.85,
			// 0.5).
			GameObject go = Build.Object("Level_" + n, (Transform)null, (n - 1) * LevelSpacing, n % 2 == 0 ? 0.5f : -1.5f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 1.4f);
			LevelButton button = go.AddComponent<LevelButton>();
			button.levelNumber = n;
			// Levels 1 and 2 get tutorials 0 and 1, and every later level gets -1.
			button.tutorialNumber = n <= 2 ? n - 1 : -1;
			button.activeImage = Build.Image("LevelOpen", go).GetComponent<SpriteRenderer>();
			button.inactiveImage = Build.Image("LevelLocked", go).GetComponent<SpriteRenderer>();
			button.levelNumberText = Build.Text("LevelNumber", go, 0f, 0f, "", -0.1f);
			button.levelStars = Build.Add<StarDisplay>("LevelStars", go, 0f, -0.9f, -0.1f);
			// Filled before NewStars, which indexes this list: index 0 is StarsInactive and 1 to 4
			// are Stars0 to Stars3, all hidden.
			button.levelStars.starStates = new List<SpriteRenderer>();
			foreach (string state in new[] { "StarsInactive", "Stars0", "Stars1", "Stars2", "Stars3" })
				button.levelStars.starStates.Add(Build.Image(state, button.levelStars.gameObject, 0f, 0f, 0f, false).GetComponent<SpriteRenderer>());
			button.newStar1 = NewStars(1, button, starBurst);
			button.newStar2 = NewStars(2, button, starBurst);
			button.newStar3 = NewStars(3, button, starBurst);
		}

		/// <summary>Stars that pop in one by one over a level button, then leave its star display showing the count.</summary>
		private static MapStarsController NewStars(int count, LevelButton button, GameObject starBurst)
		{
			MapStarsController stars = Build.Add<MapStarsController>("NewStars" + count, button.levelStars.gameObject, 0f, 0f, -0.1f);
			stars.gameObject.AddComponent<AudioSource>().clip = Build.Clip("starPop");
			stars.stars = new List<GameObject>();
			// Stars are centred 0.4 apart: with count 3 the offsets are -0.4, 0 and 0.4, and with
			// count 2 they are -0.2 and 0.2.
			for (int i = 0; i < count; i++)
				stars.stars.Add(Build.Image("NewStar", stars.gameObject, (i - (count - 1) / 2f) * 0.4f, 0f, 0f, false));
			// count + 1 skips StarsInactive, so one new star points at Stars1 (index 2) and three
			// at Stars3 (index 4).
			stars.spriteToActivate = button.levelStars.starStates[count + 1].gameObject;
			stars.starBurst = starBurst;
			// The group starts inactive; each level button holds three, one per star count.
			stars.gameObject.SetActive(false);
			return stars;
		}

		private static GameObject StarBurst()
		{
			GameObject starBurst = Build.Prefab("StarBurst");
			starBurst.AddComponent<ParticleSystem>();
			return starBurst;
		}

		/// <summary>The top-left back button, which Escape also presses.</summary>
		private static GameObject BackTo(string scene, Camera camera)
		{
			// A 1 by 1 button at z -1. Anchor then sets it against the camera's top-left with
			// offsets 0.8 and -0.8.
			GameObject back = Build.Button("BackButton", null, 0f, 0f, -1f, 1f, 1f);
			back.AddComponent<TransitButton>()._gotoScene = scene;
			back.AddComponent<TransitBackButton>();
			Anchor(back, camera, SpriteAlignment.TopLeft, 0.8f, -0.8f);
			return back;
		}

		/// <summary>
		/// The level number's shadow sits 0.05 right, 0.05 down and 0.1 behind. The star images,
		/// like the objective icons, are stacked at one spot and all hidden.
		/// </summary>
		private static void TargetScreen()
		{
			Camera camera = Common();
			TargetScreenController target = Build.Add<TargetScreenController>("TargetScreenController");
			target.levelNumber = Build.Text("LevelNumber", null, 0f, 5.5f);
			Build.Text("LevelNumberShadow", null, 0.05f, 5.45f, "", 0.1f).gameObject.AddComponent<TextShadow>().textToShadow = target.levelNumber;
			target.oneStar = Build.Image("OneStar", null, 0f, 4.3f, 0f, false);
			target.twoStar = Build.Image("TwoStars", null, 0f, 4.3f, 0f, false);
			target.threeStar = Build.Image("ThreeStars", null, 0f, 4.3f, 0f, false);
			target.targetValue = Build.Text("TargetValue", null, 0f, 2.8f);
			target.butterflyObjectiveIcon = Build.Image("butterfly", null, 0f, 1.6f, 0f, false);
			target.bombObjectiveIcon = Build.Image("bomb", null, 0f, 1.6f, 0f, false);
			target.frostedBalloonObjectiveIcon = Build.Image("frostedBalloon", null, 0f, 1.6f, 0f, false);
			target.icedBalloonObjectiveIcon = Build.Image("icedBalloon", null, 0f, 1.6f, 0f, false);
			target.puzzleObjectiveIcon = Build.Image("puzzle", null, 0f, 1.6f, 0f, false);
			target.movesObjectiveIcon = Build.Image("moves", null, 0f, 1.6f, 0f, false);
			target.timeObjectiveIcon = Build.Image("time", null, 0f, 1.6f, 0f, false);
			target.objectiveIcons = new List<GameObject> { target.butterflyObjectiveIcon, target.bombObjectiveIcon, target.frostedBalloonObjectiveIcon,
				target.icedBalloonObjectiveIcon, target.puzzleObjectiveIcon, target.movesObjectiveIcon, target.timeObjectiveIcon };
			target.objectiveText = Build.Text("ObjectiveText", null, 0f, 0.6f);
			target.movesText = Build.Text("MovesText", null, 0f, 0f);
			// This screen has no toucher or power-up panel, so the overlay gets neither. It is
			// made first because every power-up button below takes it.
			PurchasePowerupOverlayController overlay = PurchaseOverlay(null, null);
			PowerUpButton("WandButton", StateManager.PowerUp.wand, -3.75f, overlay);
			PowerUpButton("RainbowBalloonButton", StateManager.PowerUp.rainbowBalloon, -1.25f, overlay);
			PowerUpButton("RainbowStarButton", StateManager.PowerUp.rainbowStar, 1.25f, overlay);
			PowerUpButton("RainbowMoonButton", StateManager.PowerUp.rainbowMoon, 3.75f, overlay);
			Build.Button<TargetScreenPlayButton>("PlayButton", null, 0f, -3f);
			// The social pane goes at y -5.3. This back button is not parented to the camera.
			SocialPane(null, -5.3f);
			BackTo("Map", camera);
			Music("music_menu");
		}

		private static void PowerUpButton(string name, StateManager.PowerUp type, float x, PurchasePowerupOverlayController overlay)
		{
			// Each button is 2 by 1.5, and its inactive sprite is its own name plus "Inactive",
			// such as WandButtonInactive.
			TargetScreenPowerupButton button = Build.Button<TargetScreenPowerupButton>(name, null, x, -1.5f, 0f, 2f, 1.5f);
			button.type = type;
			button.inactiveSprite = Build.Sprite(name + "Inactive");
			button.buyPowerUpOverlay = overlay;
		}

		private static void FullscreenAdScreen()
		{
			Common();
			Build.Add<FullscreenAdController>("FullscreenAdController");
		}

		private static void Settings()
		{
			Common();
			// SCREEN mode keeps the panel showing; only OVERLAY mode hides it.
			SettingsPanel(SettingsOverlayController.SettingsMode.SCREEN, null, 0f);
			Music("music_menu");
		}

		private static void NoAds()
		{
			Common();
			NoAdsPanel(NoAdsOverlayController.NoAdsMode.SCREEN, null, 0f);
		}

		private static void PowerUpUnlocked()
		{
			Common();
			PowerUpUnlockedController unlocked = Build.Add<PowerUpUnlockedController>("PowerUpUnlockedController");
			unlocked.gameObject.AddComponent<AudioSource>().clip = Build.Clip("powerUpUnlocked");
			unlocked.rainbowStar = Build.Image("rainbowStar", null, 0f, 2f, 0f, false);
			unlocked.rainbowBalloon = Build.Image("rainbowBalloon", null, 0f, 2f, 0f, false);
			unlocked.rainbowMoon = Build.Image("rainbowMoon", null, 0f, 2f, 0f, false);
			unlocked.magicWand = Build.Image("magicWand", null, 0f, 2f, 0f, false);
			unlocked.powerUpName = Build.Text("PowerUpName", null, 0f, 0.5f);
			unlocked.desc = Build.Text("PowerUpDesc", null, 0f, -0.5f);
			unlocked.desc2 = Build.Text("PowerUpDesc2", null, 0f, -1.1f);
			// The continue button starts invisible and untappable. Game.Tap skips disabled
			// colliders, so "tap ContinueButton" reports nothing to tap until the renderer and
			// collider are enabled again. DelayActivate is given a 1.5 second delay.
			GameObject next = Build.Button("ContinueButton", null, 0f, -4f);
			next.AddComponent<TransitButton>()._gotoScene = "Map";
			next.GetComponent<SpriteRenderer>().enabled = false;
			next.GetComponent<BoxCollider2D>().enabled = false;
			next.AddComponent<DelayActivate>().delay = 1.5f;
		}

		/// <summary>The analytics demo: a ball falls towards the floor unless the paddle (arrow keys) is under it.</summary>
		private static void GA_Example()
		{
			// These objects use 3D rigidbodies and box colliders, not 2D ones, so Game.Tap never
			// finds them. Floor and ceiling are 12 wide, wider than the camera's x -5..5.
			Common(false);
			GameObject ball = Build.Object("Ball", (Transform)null, 0f, 4f);
			ball.AddComponent<Rigidbody>();
			ball.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1f);
			ball.AddComponent<GA_ExampleBall>().Speed = 3f;
			GameObject paddle = Build.Object("Paddle", (Transform)null, -3f, -4f);
			paddle.AddComponent<Rigidbody>();
			paddle.AddComponent<BoxCollider>().size = new Vector3(2f, 0.4f, 1f);
			GA_ExampleController controller = paddle.AddComponent<GA_ExampleController>();
			controller.Speed = 30f;
			controller.MaxVelocityChange = 30f;
			GameObject floor = Build.Object("Floor", (Transform)null, 0f, -6.5f);
			floor.AddComponent<BoxCollider>().size = new Vector3(12f, 1f, 1f);
			floor.AddComponent<Renderer>();
			floor.AddComponent<GA_ExampleFloor>();
			Build.Object("Ceiling", (Transform)null, 0f, 7f).AddComponent<BoxCollider>().size = new Vector3(12f, 1f, 1f);
		}

		private static void CustardFaceTester()
		{
			Common(false);
			// global:: is needed because this class has a method named CustardFaceTester, which
			// the bare name would mean.
			Build.Add<global::CustardFaceTester>("CustardFaceTester");
		}

		/// <summary>Friends' highscores for the current level: three rows, and what shows when not signed in.</summary>
		private static SocialPaneController SocialPane(GameObject parent, float y)
		{
			SocialPaneController pane = Build.Add<SocialPaneController>("SocialPane", parent, 0f, y);
			pane.connectedState = Build.Object("SocialConnected", pane.gameObject);
			pane.unconnectedState = Build.Object("SocialUnconnected", pane.gameObject);
			pane.portraits = new List<SocialPortrait>();
			pane.scoreText = new List<TextMesh>();
			pane.rankText = new List<TextMesh>();
			pane.names = new List<TextMesh>();
			for (int i = 1; i <= 3; i++)
			{
				// Three columns sit at x -3, 0 and 3; each rank is 1 left of its column and 1 up.
				float x = (i - 2) * 3f;
				pane.portraits.Add(Portrait("SocialPortrait" + i, pane.connectedState, x, 0.5f));
				pane.scoreText.Add(Build.Text("SocialScore" + i, pane.connectedState, x, -0.6f));
				pane.rankText.Add(Build.Text("SocialRank" + i, pane.connectedState, x - 1f, 1f));
				pane.names.Add(Build.Text("SocialName" + i, pane.connectedState, x, -1f));
			}
			return pane;
		}

		private static SocialPortrait Portrait(string name, GameObject parent, float x, float y)
		{
			return Build.Image(name, parent, x, y).AddComponent<SocialPortrait>();
		}

		/// <summary>The overlay that sells a power-up; hidden until a power-up button shows it.</summary>
		private static PurchasePowerupOverlayController PurchaseOverlay(BalloonToucher toucher, IAPPanel iapPanel)
		{
			// z -3 puts the overlay in front of the screen's z 0 objects.
			GameObject go = Build.Image("PurchaseOverlay", null, 0f, 0f, -3f);
			PurchasePowerupOverlayController overlay = go.AddComponent<PurchasePowerupOverlayController>();
			overlay.toucher = toucher;
			overlay.iapPanel = iapPanel;
			overlay.titleMesh = Build.Text("PowerUpTitle", go, 0f, 3f, "", -0.1f);
			overlay.iconRenderer = Build.Image("PowerUpIcon", go, 0f, 1.5f, -0.1f).GetComponent<SpriteRenderer>();
			overlay.lockedIcon = Build.Image("LockedIcon", go, 0f, 1.5f, -0.2f, false);
			overlay.descriptionMesh1 = Build.Text("PowerUpDescription1", go, 0f, 0f, "", -0.1f);
			overlay.descriptionMesh2 = Build.Text("PowerUpDescription2", go, 0f, -0.6f, "", -0.1f);
			overlay.priceMesh = Build.Text("PowerUpPrice", go, 0f, -1.5f, "", -0.1f);
			overlay.purchaseButton = Build.Button<ButtonWithDelegate>("BuyButton", go, 1.5f, -3f, -0.1f);
			// Two empty markers hold where the cancel button goes with one button or with two. It
			// starts under the two-button marker at x -1.5, beside the buy button at 1.5.
			overlay.cancelPositionWith1Button = Build.Object("CancelPosition1", go, 0f, -3f, -0.1f);
			overlay.cancelPositionWith2Buttons = Build.Object("CancelPosition2", go, -1.5f, -3f, -0.1f);
			overlay.cancelButton = Build.Button<ButtonWithDelegate>("CancelButton", overlay.cancelPositionWith2Buttons);
			string[] icons = { "buyMagicWand", "buyRainbowStar", "buyRainbowMoon", "buyRainbowBalloon" };
			overlay.icons = new List<Sprite>();
			overlay.iconsSingle = new List<Sprite>();
			// Each icon adds its sprite, then its locked sprite, so icons runs buyMagicWand,
			// buyMagicWandLocked, buyRainbowStar and so on; iconsSingle keeps the same order.
			foreach (string icon in icons)
			{
				overlay.icons.AddRange(Build.Sprites(icon, icon + "Locked"));
				overlay.iconsSingle.AddRange(Build.Sprites(icon + "Single", icon + "SingleLocked"));
			}
			// Hidden only once all children exist, so they start hidden with it.
			go.SetActive(false);
			return overlay;
		}

		/// <summary>Music and sound toggles, restore purchases, Facebook connect and exit.</summary>
		private static SettingsOverlayController SettingsPanel(SettingsOverlayController.SettingsMode mode, GameObject parent, float z)
		{
			// z lets the quit overlay place this panel 1 unit nearer than itself.
			GameObject go = Build.Object("SettingsPanel", parent, 0f, 0f, z);
			SettingsOverlayController settings = go.AddComponent<SettingsOverlayController>();
			settings.mode = mode;
			settings.exitButton = Build.Button<ButtonWithDelegate>("ExitButton", go, 0f, -4f, -0.1f);
			settings.restoreButton = Build.Button<ButtonWithDelegate>("RestoreButton", go, 0f, -1f, -0.1f);
			settings.socialConnectButton = Build.Button<FacebookConnectButton>("FacebookConnectButton", go, 0f, -2.5f, -0.1f).gameObject;
			// The restore status, with its loading star and text, starts hidden.
			RestoreStatus status = Build.Add<RestoreStatus>("RestoreStatus", go, 0f, -1.8f, -0.1f);
			status.loadingStar = Build.Image("RestoreLoadingStar", status.gameObject, -2f, 0f);
			status.statusText = Build.Text("RestoreStatusText", status.gameObject);
			status.gameObject.SetActive(false);
			settings.restoreStatus = status;
			// Music and sound are 2 by 2 toggles, with the on image showing and the off image
			// hidden.
			SettingsMusicButton music = Build.Button<SettingsMusicButton>("MusicButton", go, -1.5f, 2f, -0.1f, 2f, 2f);
			music.on = Build.Image("MusicOn", music.gameObject);
			music.off = Build.Image("MusicOff", music.gameObject, 0f, 0f, 0f, false);
			SettingsSoundFxButton sound = Build.Button<SettingsSoundFxButton>("SoundButton", go, 1.5f, 2f, -0.1f, 2f, 2f);
			sound.on = Build.Image("SoundOn", sound.gameObject);
			sound.off = Build.Image("SoundOff", sound.gameObject, 0f, 0f, 0f, false);
			// Only OVERLAY mode starts hidden; SCREEN mode, used by the Settings scene, shows at
			// once.
			if (mode == SettingsOverlayController.SettingsMode.OVERLAY)
				go.SetActive(false);
			return settings;
		}

		/// <summary>The offer to turn ads off, with its thanks once bought.</summary>
		private static NoAdsOverlayController NoAdsPanel(NoAdsOverlayController.NoAdsMode mode, GameObject parent, float z)
		{
			GameObject go = Build.Object("NoAdsPanel", parent, 0f, 0f, z);
			NoAdsOverlayController noAds = go.AddComponent<NoAdsOverlayController>();
			noAds.mode = mode;
			// Buy and cancel are children of the offer image, and the thanks button of the hidden
			// thanks image, so each image shows only its own buttons.
			noAds.defaultOverlay = Build.Image("NoAdsOffer", go, 0f, 0f, -0.1f);
			Build.Text("AdsPrice", noAds.defaultOverlay, 0f, 0f, "", -0.1f).gameObject.AddComponent<AdsPrice>();
			noAds.purchaseButton = Build.Button<ButtonWithDelegate>("NoAdsBuyButton", noAds.defaultOverlay, 1.5f, -2f, -0.1f);
			noAds.cancelButton = Build.Button<ButtonWithDelegate>("NoAdsCancelButton", noAds.defaultOverlay, -1.5f, -2f, -0.1f);
			noAds.thanksOverlay = Build.Image("NoAdsThanks", go, 0f, 0f, -0.1f, false);
			noAds.thanksButton = Build.Button<ButtonWithDelegate>("ThanksButton", noAds.thanksOverlay, 0f, -2f, -0.1f);
			if (mode == NoAdsOverlayController.NoAdsMode.OVERLAY)
				go.SetActive(false);
			return noAds;
		}
	}
}
