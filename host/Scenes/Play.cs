/*
 * Builds the play scenes: the tutorial step, the level board and the two end screens. Board makes
 * the core that the tutorial and the level share: a particle pool, a sound pool, the spawner with
 * its balloon prefabs, and the toucher. It also links scorer, spawner and toucher to one another.
 * GameBoard then adds the HUD, the power-up panel and the hidden overlays, in an order that lets
 * each step read fields set before it. Prefabs come from Build.Prefab and stay outside the scene,
 * and parts placed inside a prefab travel with every copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pop.Host
{
	public static partial class Scenes
	{
		/// <summary>Every clip the board's code plays by name through the SoundPool.</summary>
		private static readonly string[] BoardSounds =
		{
			"POP_BalloonPop_1", "POP_NoteSequence_A_01", "POP_NoteSequence_A_02", "POP_NoteSequence_A_03",
			"POP_NoteSequence_A_04", "POP_NoteSequence_A_05", "POP_NoteSequence_A_06", "POP_NoteSequence_A_07",
			"POP_NoteSequence_A_08", "POP_Magic_Wand", "POP_CountdownTimerBleep", "POP_BombExplosion_05",
			"POP_Gen_Woosh_01", "POP_Butterfly_01", "POP_UI_Positive_Tinkle_2", "POP_UI_Bleep_01", "POP_Lightning_Long"
		};

		/// <summary>A tutorial step: its two lines of instructions over a fixed board; Next appears once it is done.</summary>
		private static void TutorialScreen()
		{
			// The instruction lines sit above the board at y 6.2, 5.4 and 4.8. The Lights image is
			// hidden and behind, at z 1.
			Common();
			TutorialScorer scorer = Build.Add<TutorialScorer>("TutorialScorer");
			scorer.wellDoneLine = Build.Text("WellDoneLine", null, 0f, 6.2f);
			scorer.winConditionDesc = Build.Text("WinConditionDesc", null, 0f, 5.4f);
			scorer.winConditionDescLine2 = Build.Text("WinConditionDescLine2", null, 0f, 4.8f);
			scorer.lights = Build.Image("Lights", null, 0f, 0f, 1f, false);
			scorer.nextButton = Build.Button("NextButton", null, 0f, -5f, -1f);
			scorer.nextButton.AddComponent<TutorialNextButton>();
			scorer.nextButton.SetActive(false);
			// Board takes the TutorialScorer as its Scorer and returns the toucher, whose spawner
			// field leads back to the spawner it built.
			Board(scorer).spawner.tutorialMode = true;
		}

		/// <summary>
		/// A level: the board in the middle (x and y -3.2..3.2), score, moves and target stars above
		/// it with the back button, the power-up panel that slides down over the top, the overlays
		/// (out of moves, quit, settings, no ads, buy a power-up) nearer than the board.
		/// </summary>
		private static void GameBoard()
		{
			Common();
			// z 10 puts the background behind everything, and BackgroundImage receives the three
			// sky sprites.
			Build.Image("BackgroundImage", null, 0f, 0f, 10f).AddComponent<BackgroundImage>().backgroundImageList = Build.Sprites("bg_sky", "bg_sunset", "bg_night");
			// Made before the quit overlay, so a second Escape (the overlay's own) closes it again.
			BackButton back = Build.Button<BackButton>("BackButton", null, -4.2f, 6.8f, 0f, 1.1f, 1.1f);
			GameBoardModeText mode = Build.Add<GameBoardModeText>("GameBoardModeText");
			// The moves-left and time-left images share one spot, and both are active here.
			mode.movesLeft = Build.Image("MovesLeft", mode.gameObject, 3.8f, 7.1f);
			mode.timeLeft = Build.Image("TimeLeft", mode.gameObject, 3.8f, 7.1f);
			// Made before the scorer: the scorer's Start sets the moves and the bar, which need
			// MovesText's and ScoreBar's Start first.
			MovesText moves = Build.Text("MovesText", null, 3.8f, 6.5f).gameObject.AddComponent<MovesText>();
			moves.gameObject.AddComponent<Animator>();
			ScoreBar bar = Build.Image("ScoreBar", null, 0f, 5.9f).AddComponent<ScoreBar>();

			Scorer scorer = Build.Add<Scorer>("Scorer");
			scorer.movesText = moves;
			scorer.scoreText = Build.Text("ScoreText", null, 0f, 6.8f).gameObject.AddComponent<ScoreText>();
			scorer.gameModeText = Build.Text("GameModeText", null, 3.8f, 7.1f, "", -0.1f);
			scorer.scoreBar = bar;
			scorer.voiceOverController = VoiceOvers();
			scorer.outOfMovesPrefab = OutOfMovesScreen();
			scorer.backgroundMusic = Music("music_game");
			// Board sets scorer.particlePool, so the target stars below, which copy it, must be
			// made after this call.
			BalloonToucher toucher = Board(scorer);
			scorer.scoreTargetStars = new List<ScoreTargetStar>();
			for (int i = 1; i <= 3; i++)
			{
				// All three stars start at the score bar's position (0, 5.9), just in front of it.
				ScoreTargetStar star = Build.Image("ScoreTargetStar" + i, null, 0f, 5.9f, -0.1f).AddComponent<ScoreTargetStar>();
				star.starFull = Build.Image("StarFull" + i, star.gameObject, 0f, 0f, -0.1f).GetComponent<SpriteRenderer>();
				star.particlePool = scorer.particlePool;
				scorer.scoreTargetStars.Add(star);
			}

			LevelDataParser parser = Build.Add<LevelDataParser>("LevelDataParser");
			parser.levelsXML = Build.Data("levels.xml");
			parser.tutorialsXML = Build.Data("tutorials.xml");
			// The level's parser gets the board's spawner; the map's parser has none.
			parser.spawner = toucher.spawner;

			// Panel and toucher hold each other: PowerUpPanel stores the toucher, and its result
			// goes back into toucher.iapPanel.
			toucher.iapPanel = PowerUpPanel(toucher);
			back.scorer = scorer;
			back.quitOverlay = QuitOverlay(toucher);
			Ads();
			// A second BalloonMaterials call gives a new list. Because Build caches materials by
			// name, it holds the same nine materials the prefabs hold.
			Build.Add<MaterialBank>("MaterialBank").materials = BalloonMaterials();
			// HueSample sits near the background at z 9, below the board at y -6.
			Build.Image("HueSample", null, 0f, -6f, 9f).AddComponent<HueEditor>();
		}

		/// <summary>The board parts the tutorial and the game share: the spawner with its balloon
		/// prefabs and grid sprites, the toucher, and the particle and sound pools.</summary>
		private static BalloonToucher Board(Scorer scorer)
		{
			// The pool goes on the scorer first, since the spawner, the toucher and GameBoard's
			// target stars copy it from there.
			scorer.particlePool = Particles();
			SoundPool sounds = Build.Add<SoundPool>("SoundPool");
			sounds.gameObject.AddComponent<AudioSource>();
			// The sound pool gets one clip for each BoardSounds name, in that order.
			sounds.clips = Build.Clips(BoardSounds);

			BalloonSpawner spawner = Build.Add<BalloonSpawner>("BalloonSpawner");
			List<Material> materials = BalloonMaterials();
			// Each prefab's name picks its sprite and animator controller. The Moon prefab carries
			// a plain Balloon component.
			spawner.balloonPrefab = BalloonPrefab<Balloon>("Balloon", materials);
			spawner.starPrefab = BalloonPrefab<Star>("Star", materials);
			spawner.partyPopperPrefab = BalloonPrefab<Balloon>("Moon", materials);
			spawner.rainbowBalloonPrefab = BalloonPrefab<RainbowBalloon>("RainbowBalloon", materials);
			spawner.bombPrefab = BalloonPrefab<Bomb>("Bomb", materials);
			// The countdown is a child of the bomb prefab, 0.2 nearer, so every bomb copied from
			// it has its own. Its ten sprites, bomb_0 to bomb_9, are in digit order.
			BombCountdown countdown = Build.Image("BombCountdown", spawner.bombPrefab, 0f, 0f, -0.2f).AddComponent<BombCountdown>();
			countdown.sprites = Build.Sprites("bomb_0", "bomb_1", "bomb_2", "bomb_3", "bomb_4", "bomb_5", "bomb_6", "bomb_7", "bomb_8", "bomb_9");
			spawner.bombPrefab.GetComponent<Bomb>().countdown = countdown;
			spawner.butterflyPrefab = BalloonPrefab<Butterfly>("Butterfly", materials);
			// The butterfly's wings also ride inside the prefab, with an Animator, and the
			// Butterfly component points at their renderer.
			GameObject wings = Build.Image("ButterflySprite", spawner.butterflyPrefab, 0f, 0f, -0.2f);
			wings.AddComponent<Animator>();
			spawner.butterflyPrefab.GetComponent<Butterfly>().butterflySprite = wings.GetComponent<SpriteRenderer>();
			// Thirteen grid sprites: four sides, four mid edges, four corners and the middle.
			GameBoardGridSprites grid = Build.Add<GameBoardGridSprites>("GridSprites");
			grid.topSide = Build.Sprite("grid_topSide");
			grid.bottomSide = Build.Sprite("grid_bottomSide");
			grid.leftSide = Build.Sprite("grid_leftSide");
			grid.rightSide = Build.Sprite("grid_rightSide");
			grid.midTop = Build.Sprite("grid_midTop");
			grid.midBottom = Build.Sprite("grid_midBottom");
			grid.midLeft = Build.Sprite("grid_midLeft");
			grid.midRight = Build.Sprite("grid_midRight");
			grid.topLeft = Build.Sprite("grid_topLeft");
			grid.topRight = Build.Sprite("grid_topRight");
			grid.bottomLeft = Build.Sprite("grid_bottomLeft");
			grid.bottomRight = Build.Sprite("grid_bottomRight");
			grid.middle = Build.Sprite("grid_middle");
			spawner.gridSprites = grid;
			spawner.particlePool = scorer.particlePool;
			spawner.scorer = scorer;
			spawner.soundPool = sounds;

			BalloonToucher toucher = Build.Add<BalloonToucher>("BalloonToucher");
			// The toucher starts with an empty balloon list.
			toucher.balloons = new List<Balloon>();
			toucher.particlePool = scorer.particlePool;
			toucher.spawner = spawner;
			toucher.scorer = scorer;
			toucher.soundPool = sounds;
			toucher.negativePowerupClick = Build.Sound("NegativePowerupClick");
			// The toucher's line is a prefab with a sprite, and the toucher keeps its ToucherLine
			// component.
			GameObject line = Build.Prefab("ToucherLine");
			line.AddComponent<SpriteRenderer>().sprite = Build.Sprite("ToucherLine");
			toucher.toucherLinePrefab = line.AddComponent<ToucherLine>();
			// These back-links complete the wiring. The scorer and the toucher each reach the
			// other two, while the spawner reaches only the scorer.
			scorer.spawner = spawner;
			scorer.toucher = toucher;
			return toucher;
		}

		/// <summary>
		/// Nine materials in a fixed order; Build returns the same material for a name on every
		/// call.
		/// </summary>
		private static List<Material> BalloonMaterials()
		{
			List<Material> materials = new List<Material>();
			foreach (string colour in new[] { "red", "green", "blue", "magenta", "yellow", "orange", "white", "clear", "rainbow" })
				materials.Add(Build.Material(colour));
			return materials;
		}

		/// <summary>A balloon prefab: its sprite and collider, the animated child that passes animation
		/// events up, and the hidden ice and frost sprites.</summary>
		private static GameObject BalloonPrefab<T>(string name, List<Material> materials) where T : Balloon
		{
			// The sprite and the animator controller share the prefab's name, so "Bomb" gets
			// sprite Bomb and controller Bomb.
			GameObject prefab = Build.Prefab(name);
			prefab.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			prefab.AddComponent<CircleCollider2D>();
			T balloon = prefab.AddComponent<T>();
			balloon.balloonMaterials = materials;
			GameObject animated = Build.Object(name + "Animation", prefab);
			animated.AddComponent<Animator>().runtimeAnimatorController = Build.Controller(name);
			// The animated child is handed the balloon component itself, of type T, as the parent
			// to pass events to.
			animated.AddComponent<AnimationPassthrough>().balloonParent = balloon;
			// Ice and frost are hidden images 0.1 nearer than the balloon, each with its own
			// Animator.
			balloon.iceSprite = IceSprite("Ice", prefab);
			balloon.frostSprite = IceSprite("Frost", prefab);
			return prefab;
		}

		private static SpriteRenderer IceSprite(string name, GameObject parent)
		{
			GameObject go = Build.Image(name, parent, 0f, 0f, -0.1f, false);
			go.AddComponent<Animator>();
			return go.GetComponent<SpriteRenderer>();
		}

		/// <summary>The particle prefabs, one for every name the code asks the pool for.</summary>
		private static ParticlePool Particles()
		{
			// Eight sprite or particle-system prefabs plus the score text, nine in all. An
			// Animated prefab has a sprite and an Animator, and an Emitter has a ParticleSystem.
			ParticlePool pool = Build.Add<ParticlePool>("ParticlePool");
			pool.particles = new List<PooledParticle>
			{
				Animated<PooledAnimatedParticle>("ParticleFlash"), Animated<MoonParticle>("MoonParticle"),
				Animated<PooledAnimatedParticle>("CreepingChill"), Animated<PooledAnimatedParticle>("LightningRed_0"),
				Animated<PooledAnimatedParticle>("LightningRed_1"), Emitter("StarBurst"), Emitter("Particle_Explode"), Emitter("IceParticle")
			};
			// The score-text particle has a TextMesh in place of a sprite.
			GameObject scoreText = Build.Prefab("ScoreTextParticle");
			scoreText.AddComponent<TextMesh>();
			scoreText.AddComponent<Animator>();
			pool.particles.Add(scoreText.AddComponent<PooledAnimatedParticle>());
			return pool;
		}

		private static PooledParticle Animated<T>(string name) where T : PooledAnimatedParticle
		{
			GameObject prefab = Build.Prefab(name);
			prefab.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			prefab.AddComponent<Animator>();
			return prefab.AddComponent<T>();
		}

		private static PooledParticle Emitter(string name)
		{
			GameObject prefab = Build.Prefab(name);
			prefab.AddComponent<ParticleSystem>();
			return prefab.AddComponent<PooledParticleSystem>();
		}

		/// <summary>One voice-over bubble of each kind, hidden until played.</summary>
		private static VoiceOverController VoiceOvers()
		{
			// The bubbles sit at z -1.5, in front of the board.
			VoiceOverController controller = Build.Add<VoiceOverController>("VoiceOvers", null, 0f, 0f, -1.5f);
			controller.gameObject.AddComponent<AudioSource>();
			controller.voiceOvers = new List<VoiceOver>();
			// Enum.GetValues yields each VOType value, so a new value gets its own bubble and a
			// clip named VO_ plus that value without change here.
			foreach (VoiceOver.VOType type in System.Enum.GetValues(typeof(VoiceOver.VOType)))
			{
				GameObject go = Build.Image("VO_" + type, controller.gameObject);
				VoiceOver voiceOver = go.AddComponent<VoiceOver>();
				voiceOver.type = type;
				voiceOver.audioClip = Build.Clip("VO_" + type);
				voiceOver.sprite = go.GetComponent<SpriteRenderer>();
				// The bubble's renderer is off, while its object stays active.
				voiceOver.sprite.enabled = false;
				go.AddComponent<Animator>();
				controller.voiceOvers.Add(voiceOver);
			}
			return controller;
		}

		/// <summary>The offer of more moves, made from this prefab when a level is narrowly lost.</summary>
		private static GameObject OutOfMovesScreen()
		{
			GameObject prefab = Build.Prefab("OutOfMovesScreen");
			// The prefab's own position is z -2, in front of the board.
			prefab.transform.position = new Vector3(0f, 0f, -2f);
			prefab.AddComponent<SpriteRenderer>().sprite = Build.Sprite("OutOfMovesScreen");
			OutOfMovesScreenController screen = prefab.AddComponent<OutOfMovesScreenController>();
			// Three 4-wide buttons 1.2 apart: buy at y 1.2, free moves at 0, give up at -1.2.
			screen.buyMovesButton = Build.Button<ButtonWithDelegate>("BuyMovesButton", prefab, 0f, 1.2f, -0.1f, 4f);
			screen.freeMovesButton = Build.Button<ButtonWithDelegate>("FreeMovesButton", prefab, 0f, 0f, -0.1f, 4f);
			screen.cancelButton = Build.Button<ButtonWithDelegate>("GiveUpButton", prefab, 0f, -1.2f, -0.1f, 4f);
			return prefab;
		}

		/// <summary>The power-up panel: hidden above the screen, it slides down 3.8 units (to y 4.3,
		/// over the board's top edge) when PowerUpsButton is tapped.</summary>
		private static IAPPanel PowerUpPanel(BalloonToucher toucher)
		{
			// The holder is at y 8 and the panel 0.1 above it, at 8.1; sliding 3.8 down brings it
			// to 8.1 - 3.8 = 4.3.
			GameObject holder = Build.Object("IAPPanelHolder", (Transform)null, 0f, 8f, -1f);
			IAPPanel panel = Build.Add<IAPPanel>("IAPPanel", holder, 0f, 0.1f);
			panel.toucher = toucher;
			IAPPanelButton panelButton = Build.Button<IAPPanelButton>("PowerUpsButton", null, 4.2f, 5.5f, -1f, 1.2f, 1f);
			panelButton.iapPanel = panel;
			panelButton._anim = panelButton.gameObject.AddComponent<Animator>();
			// Unlike the target screen's overlay, this one gets the toucher and the panel.
			PurchasePowerupOverlayController overlay = PurchaseOverlay(toucher, panel);
			panel.buttons = new List<PowerUpButton>();
			GameObject burst = Build.Prefab("PowerUpStarBurst");
			burst.AddComponent<ParticleSystem>();
			// names and types are paired by index, and the names match the target screen's
			// power-up buttons.
			string[] names = { "WandButton", "RainbowBalloonButton", "RainbowStarButton", "RainbowMoonButton" };
			StateManager.PowerUp[] types = { StateManager.PowerUp.wand, StateManager.PowerUp.rainbowBalloon, StateManager.PowerUp.rainbowStar, StateManager.PowerUp.rainbowMoon };
			for (int i = 0; i < names.Length; i++)
			{
				// The buttons sit at x -3.3 + 2.2 × i: -3.3, -1.1, 1.1 and 3.3.
				PowerUpButton button = Build.Button<PowerUpButton>(names[i], panel.gameObject, -3.3f + 2.2f * i, -0.1f, 0f, 1.8f, 1.2f);
				button.gameObject.AddComponent<Animator>();
				button.type = types[i];
				// The count text gets a PowerUpCount for this type. Its shadow sits 0.02 right and
				// down and 0.1 further back.
				button.countText = Build.Text(names[i] + "Count", button.gameObject, 0.6f, -0.4f, "", -0.2f);
				button.countText.gameObject.AddComponent<PowerUpCount>().type = types[i];
				button.shadow = Build.Text(names[i] + "CountShadow", button.gameObject, 0.62f, -0.42f, "", -0.1f);
				button.shadow.gameObject.AddComponent<TextShadow>().textToShadow = button.countText;
				button.starBurst = burst;
				button.normalSprite = Build.Sprite(names[i]);
				button.selectedSprite = Build.Sprite(names[i] + "Selected");
				button.disabledSprite = Build.Sprite(names[i] + "Disabled");
				button.balloonToucher = toucher;
				button.spawner = toucher.spawner;
				button.iapPanel = panel;
				button.iapPanelButton = panelButton;
				button.purchaseOverlay = overlay;
				panel.buttons.Add(button);
			}
			return panel;
		}

		/// <summary>The quit overlay (hidden) holding its settings and no-ads panels, nearer still.</summary>
		private static QuitOverlayController QuitOverlay(BalloonToucher toucher)
		{
			// The overlay is at z -4. Its settings and no-ads panels sit 1 nearer, at -5 in the
			// world, and hide themselves because of OVERLAY mode.
			GameObject go = Build.Image("QuitOverlay", null, 0f, 0f, -4f);
			QuitOverlayController quit = go.AddComponent<QuitOverlayController>();
			// Five 4-wide buttons, 1.2 apart from y 2.4 down to -2.4.
			quit.continueButton = Build.Button<ButtonWithDelegate>("ContinueButton", go, 0f, 2.4f, -0.1f, 4f);
			quit.settingsButton = Build.Button<ButtonWithDelegate>("QuitSettingsButton", go, 0f, 1.2f, -0.1f, 4f);
			quit.noAdsButton = Build.Button<ButtonWithDelegate>("QuitNoAdsButton", go, 0f, 0f, -0.1f, 4f);
			quit.levelSelectButton = Build.Button<ButtonWithDelegate>("LevelSelectButton", go, 0f, -1.2f, -0.1f, 4f);
			quit.mainMenuButton = Build.Button<ButtonWithDelegate>("MainMenuButton", go, 0f, -2.4f, -0.1f, 4f);
			// adsOffButton is the same object as the no-ads button.
			quit.adsOffButton = quit.noAdsButton.gameObject;
			quit.toucher = toucher;
			quit.settingsOverlay = SettingsPanel(SettingsOverlayController.SettingsMode.OVERLAY, go, -1f);
			quit.noAdsOverlay = NoAdsPanel(NoAdsOverlayController.NoAdsMode.OVERLAY, go, -1f);
			go.SetActive(false);
			return quit;
		}

		/// <summary>The end of a won level: level, score count-up, stars, personal best; Next.</summary>
		private static void WinScreen()
		{
			Common();
			// EndScreen(true) adds the shared parts. The win screen then adds its hidden title and
			// lights, and a Next button at x 1.5, opposite the map button at -1.5.
			WinScreenController win = EndScreen(true);
			win.winText = Build.Image("WinText", null, 0f, 5.8f, 0f, false);
			win.lights = Build.Image("Lights", null, 0f, 0f, 1f, false);
			Build.Button<WinScreenNextButton>("NextButton", null, 1.5f, -5f);
		}

		/// <summary>The end of a lost level: level, score, stars earned, why it failed; Retry.</summary>
		private static void LoseScreen()
		{
			Common();
			// The fail controller is made before the shared parts and then handed the win
			// controller's score text and shadow, so those two assignments must follow EndScreen.
			FailScreenController fail = Build.Add<FailScreenController>("FailScreenController");
			WinScreenController lose = EndScreen(false);
			lose.failReason = Build.Text("FailReason", null, 0f, 2f);
			fail.scoreValue = lose.scoreValue;
			fail.scoreValueShadow = lose.scoreValueShadow;
			fail.oneStar = Build.Image("OneStar", null, 0f, 1f, 0f, false);
			fail.twoStar = Build.Image("TwoStar", null, 0f, 1f, 0f, false);
			fail.threeStar = Build.Image("ThreeStar", null, 0f, 1f, 0f, false);
			// Retry starts invisible and untappable, like PowerUpUnlocked's continue button, with
			// a 1 second DelayActivate.
			GameObject retry = Build.Button("RetryButton", null, 1.5f, -5f);
			retry.AddComponent<RetryButton>();
			retry.GetComponent<Renderer>().enabled = false;
			retry.GetComponent<Collider2D>().enabled = false;
			retry.AddComponent<DelayActivate>().delay = 1f;
			fail.nextButton = retry;
			// GameOverText is a 6 by 1 button at the top.
			Build.Button<GameOverText>("GameOverText", null, 0f, 5.8f, 0f, 6f, 1f);
		}

		/// <summary>What both end screens show, with the social pane and the way back to the map.</summary>
		private static WinScreenController EndScreen(bool isWinScreen)
		{
			WinScreenController screen = Build.Add<WinScreenController>("WinScreenController");
			screen.gameObject.AddComponent<AudioSource>();
			screen.isWinScreen = isWinScreen;
			screen.levelValue = Build.Text("LevelValue", null, 0f, 4.8f);
			screen.levelValueShadow = Shadow("LevelValueShadow", screen.levelValue);
			screen.scoreValue = Build.Text("ScoreValue", null, 0f, 3.6f);
			screen.scoreValueShadow = Shadow("ScoreValueShadow", screen.scoreValue);
			// Three hidden stars at x -1.5, 0 and 1.5.
			screen.stars = new List<GameObject>();
			for (int i = 1; i <= 3; i++)
				screen.stars.Add(Build.Image("Star" + i, null, (i - 2) * 1.5f, 1f, 0f, false));
			screen.personalBest = Build.Image("PersonalBest", null, 2.5f, 3.6f, -0.1f, false);
			// The sources are made in this order and read back by index, so the array and the
			// assignments below must keep the same order.
			string[] sounds = { "NormalWin", "PersonalBestWin", "ScoreIncrements", "StarAppears", "WinChime", "WinStamp", "LoseChime", "LoseStamp" };
			List<AudioSource> sources = new List<AudioSource>();
			foreach (string sound in sounds)
				sources.Add(Build.Sound(sound, screen.gameObject));
			screen.normalWin = sources[0];
			screen.personalBestWin = sources[1];
			screen.scoreIncrements = sources[2];
			screen.starAppears = sources[3];
			screen.winChime = sources[4];
			screen.winStamp = sources[5];
			screen.loseChime = sources[6];
			screen.loseStamp = sources[7];
			screen.starBurst = Build.Prefab("EndStarBurst");
			screen.starBurst.AddComponent<ParticleSystem>();
			// Both end screens get the social pane at y -2 and a map button with the same
			// TransitBackButton as BackTo's.
			SocialPane(null, -2f);
			GameObject map = Build.Button("MapButton", null, -1.5f, -5f);
			map.AddComponent<TransitButton>()._gotoScene = "Map";
			map.AddComponent<TransitBackButton>();
			return screen;
		}

		private static TextMesh Shadow(string name, TextMesh text)
		{
			// The shadow takes the text's world position as its own local one, which agree because
			// both are root objects. It sits 0.05 right, 0.05 down and 0.1 behind.
			TextMesh shadow = Build.Text(name, null, text.transform.position.x + 0.05f, text.transform.position.y - 0.05f, "", 0.1f);
			shadow.gameObject.AddComponent<TextShadow>().textToShadow = text;
			return shadow;
		}
	}
}
