/*
 * Names scenes as string constants, plus one build index. The values match literals passed to
 * SceneLoader elsewhere, such as "WinScreen" and "LoseScreen".
 */
using UnityEngine;

public class Screens {
	
	public const string GAME_BOARD = "GameBoard";
	public const string MAP = "Map";
	public const string MAIN_MENU = "MainMenu";
	public const string SETTINGS = "Settings";
	public const string NO_ADS = "NoAds";
	public const string THANKS = "Thanks";
	public const string SPLASH = "Splash";
    public const string TARGET_SCREEN = "TargetScreen";
    public const string WIN_SCREEN = "WinScreen";
    public const string LOSE_SCREEN = "LoseScreen";
    public const string BUY_MAGIC_WAND = "PurchaseMagicWandScreen";
    public const string TUTORIAL_SCREEN = "TutorialScreen";
    public const string FULLSCREEN_AD_SCREEN = "FullscreenAdScreen";
    public const string POWER_UP_UNLOCKED_SCREEN = "PowerUpUnlocked";

    public const int GAME_BOARD_INDEX = 3;
}
