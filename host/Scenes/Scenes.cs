/*
 * Scenes are built in code rather than loaded from files: RegisterAll hands each scene name and
 * its builder method to EngineHost. A builder such as Splash or MainMenu first calls Common, which
 * puts the camera, its fade and loading objects, the hidden congrats overlay and the SceneLoader
 * in place. Common returns that camera so a builder can pin edge buttons to it through Anchor.
 * Music and Ads are shared helpers that a builder adds to its scene as needed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pop.Host
{
	/// <summary>
	/// One builder for each scene the code loads. A builder creates only what that scene's scripts
	/// use, wired as the Unity inspector would; there are no scene files.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// Each string is the key that EngineHost keeps the builder under, so a scene name used
		/// elsewhere has to match it, as "Settings" does for the settings button in MainMenu.
		/// </summary>
		public static void RegisterAll()
		{
			EngineHost.RegisterScene("Splash", Splash);
			EngineHost.RegisterScene("MainMenu", MainMenu);
			EngineHost.RegisterScene("Map", Map);
			EngineHost.RegisterScene("TargetScreen", TargetScreen);
			EngineHost.RegisterScene("FullscreenAdScreen", FullscreenAdScreen);
			EngineHost.RegisterScene("Settings", Settings);
			EngineHost.RegisterScene("NoAds", NoAds);
			EngineHost.RegisterScene("PowerUpUnlocked", PowerUpUnlocked);
			EngineHost.RegisterScene("GA_Example", GA_Example);
			EngineHost.RegisterScene("CustardFaceTester", CustardFaceTester);
			EngineHost.RegisterScene("TutorialScreen", TutorialScreen);
			EngineHost.RegisterScene("GameBoard", GameBoard);
			EngineHost.RegisterScene("WinScreen", WinScreen);
			EngineHost.RegisterScene("LoseScreen", LoseScreen);
		}

		/// <summary>Every scene: the camera with the fade and loading objects, the congrats overlay
		/// shown on a first social join, the scene loader, and but for the demo scenes SaveStates.</summary>
		private static Camera Common(bool saveStates = true)
		{
			GameObject cameraObject = Build.Object("Main Camera", (Transform)null, 0f, 0f, -10f);
			Camera camera = cameraObject.AddComponent<Camera>();
			// An orthographic size of 7.5 gives half the view height, so the camera sees 15 world
			// units from top to bottom.
			camera.orthographicSize = 7.5f;
			GameBoardCamera boardCamera = cameraObject.AddComponent<GameBoardCamera>();
			boardCamera.blackOut = Build.Image("blackOut", cameraObject, 0f, 0f, 5f);
			boardCamera.blackOut.transform.localScale = new Vector3(25f, 25f, 1f);
			boardCamera.loadingStar = Build.Image("loadingStar", cameraObject, 0f, 0f, 4.9f);
			boardCamera.loadingText = Build.Text("loadingText", cameraObject, 0f, -1.5f, "LOADING", 4.9f).gameObject;
			GameObject congrats = Build.Image("SocialCongrats", cameraObject, 0f, 0f, 4f);
			SocialCongratsController congratsController = congrats.AddComponent<SocialCongratsController>();
			congratsController.continueButton = Build.Button<ButtonWithDelegate>("CongratsContinueButton", congrats, 0f, -2f, -0.1f);
			Build.Text("CongratsText", congrats, 0f, 1f, "You joined! A free magic wand for you.", -0.1f);
			// The overlay is switched off only after its button and text are added under it, so
			// the whole overlay starts hidden with its children in place.
			congrats.SetActive(false);
			boardCamera.congratsOverlay = congratsController;
			cameraObject.AddComponent<SceneLoader>();
			if (saveStates)
				Build.Add<SaveStates>("SaveStates");
			return camera;
		}

		private static void Splash()
		{
			Common();
			SplashController splash = Build.Add<SplashController>("SplashController");
			// This black-out gets no parent, unlike the camera's blackOut above it.
			splash.blackOutSprite = Build.Image("SplashBlackOut", null, 0f, 0f, -1f);
			splash.splash = Build.Image("SplashImage");
			splash.levelsXML = Build.Data("levels.xml");
			IAPManager iapManager = Build.Add<IAPManager>("IAPManager");
			GameObject eventManager = Build.Object("OpenIABEventManager", iapManager.gameObject);
			eventManager.AddComponent<OpenIABEventManager>();
			// The object is switched off after AddComponent, so the component's Awake has already
			// run; its per-frame calls stay stopped while the object is inactive.
			eventManager.SetActive(false);
			iapManager.openIABEventManager = eventManager;
		}

		private static void MainMenu()
		{
			// The camera is kept here so that Anchor can pin the settings button to it.
			Camera camera = Common();
			Build.Add<MainMenuController>("MainMenuController");
			Build.Button<MainMenuPlayButton>("PlayButton", null, 0f, 1f);
			Build.Button<MainMenuAdsButton>("NoAdsButton", null, 0f, -0.5f);
			GameObject settings = Build.Button("SettingsButton", null, 0f, 0f, 0f, 1f, 1f);
			// "Settings" is the name registered for the Settings builder in RegisterAll.
			settings.AddComponent<TransitButton>()._gotoScene = "Settings";
			// This keeps the button offset 0.8 across and 1.8 up from the bottom-left corner.
			Anchor(settings, camera, SpriteAlignment.BottomLeft, 0.8f, 1.8f);
			Build.Add<MainMenuBackButton>("MainMenuBackButton");
			Build.Button<FacebookConnectButton>("FacebookConnectButton", null, 0f, -2.5f);
			Build.Add<CustardSocialInitializer>("CustardSocialInitializer");
			Music("music_menu");
			Ads();
		}

		/// <summary>Keeps an edge button at a corner of the screen.</summary>
		private static void Anchor(GameObject go, Camera camera, SpriteAlignment alignment, float x, float y)
		{
			// GUIAnchor is given the camera, the corner and an offset whose z part is always 0.
			GUIAnchor anchor = go.AddComponent<GUIAnchor>();
			anchor.guiCamera = camera;
			anchor.alignment = alignment;
			anchor.offset = new Vector3(x, y, 0f);
		}

		private static BackgroundMusic Music(string clip)
		{
			BackgroundMusic music = Build.Add<BackgroundMusic>("BackgroundMusic");
			music.clipToPlay = Build.Clip(clip, 60f);
			return music;
		}

		/// <summary>The banner area with its house ad, shown when no banner loads.</summary>
		private static void Ads()
		{
			// With the camera centred at 0 and 7.5 units of half height, the container's y of -7
			// lies just inside the bottom edge.
			GoogleAdContainer container = Build.Add<GoogleAdContainer>("GoogleAdContainer", null, 0f, -7f);
			CustardAd houseAd = Build.Button<CustardAd>("HouseAd", container.gameObject, 0f, 0f, -1f, 6.4f, 1f);
			houseAd.url = "https://www.example.com/more-games";
			// The house ad starts inactive and is reachable only through the container's
			// custardAds list.
			houseAd.gameObject.SetActive(false);
			container.custardAds = new List<CustardAd> { houseAd };
		}
	}
}
