/*
 * Central list of analytics event names as compile-time string constants, referenced through the
 * class name without an instance.
 */
using UnityEngine;

public class GaEventNames : MonoBehaviour {
	/// <summary>
	/// The value is the name that gets reported, so editing it splits that event's history under a
	/// new name.
	/// </summary>
	public const string NO_ADS_SCREEN_SHOWN = "noAdsScreenShown";
	public const string NO_ADS_THANKS_SHOWN = "noAdsThanksShown";
    /// <summary>
    /// More-moves offer outcomes: shown, paid, free or cancelled.
    /// </summary>
    public const string BUY_MORE_MOVES_SHOWN = "buyMoreMovesShown";
    public const string BUY_MORE_MOVES_PURCHASE = "buyMoreMovesPurchase";
    public const string BUY_MORE_MOVES_FREE = "buyMoreMovesFree";
    public const string BUY_MORE_MOVES_CANCEL = "buyMoreMovesCancel";
    /// <summary>
    /// Session length events, per session and in total.
    /// </summary>
    public const string SESSION_TIME = "sessionTime";
    public const string SESSION_TIME_TOTAL = "sessionTimeTotal";
    /// <summary>
    /// Level lifecycle events: duration, resources left, fail, success, quit, power-up button and
    /// first move.
    /// </summary>
    public const string LEVEL_DURATION = "levelDuration";
    public const string LEVEL_RESOURCE_LEFT = "levelResourceLeft";
    public const string LEVEL_FAIL = "levelFail";
    public const string LEVEL_SUCCESS = "levelSuccess";
    public const string LEVEL_QUIT = "levelQuit";
    /// <summary>
    /// The value is shorter than the identifier, so search by value when tracing reports.
    /// </summary>
    public const string LEVEL_POWER_UP_BUTTON_PRESSED = "levelPowerUpButton";
    public const string LEVEL_FIRST_MOVE = "levelFirstMove";
    /// <summary>
    /// Power-up purchases, timed purchases, use, and the purchase screen's shown and cancel events.
    /// </summary>
    public const string POWERUP_PURCHASED = "powerUpPurchased";
    public const string POWERUP_PURCHASED_TIMED = "powerUpPurchasedTimed";
    public const string POWERUP_USED = "powerUpUsed";
    public const string PURCHASE_POWERUP_SCREEN_SHOWN = "purchasePowerupScreenShown";
    public const string PURCHASE_POWERUP_CANCEL_PRESSED = "purchasePowerupCancel";
    /// <summary>
    /// Named ad-completion event.
    /// </summary>
    public const string AD_FINISHED = "adFinished";
    public const string JOINED_SOCIAL = "joinedSocial";
    /// <summary>
    /// Main menu buttons, including a first-time play variant.
    /// </summary>
    public const string MAIN_MENU_PLAY_PRESSED = "mainMenuPlayPress";
    public const string MAIN_MENU_PLAY_FIRST_TIME = "mainMenuPlayFirstTime";
    public const string MAIN_MENU_SETTINGS_PRESSED = "mainMenuSettingsPress";
    public const string MAIN_MENU_NO_ADS_PRESSED = "mainMenuNoAdsPress";
    /// <summary>
    /// Map screen close and level buttons.
    /// </summary>
    public const string MAP_X_PRESSED = "mapXPress";
    public const string MAP_LEVEL_BUTTON_PRESSED = "mapLevelPress";
    /// <summary>
    /// Settings buttons: music, sound, restore purchases, no ads and close.
    /// </summary>
    public const string SETTINGS_MUSIC_ON_PRESSED = "settingsMusicOn";
    public const string SETTINGS_MUSIC_OFF_PRESSED = "settingsMusicOff";
    public const string SETTINGS_SOUND_ON_PRESSED = "settingsSoundOn";
    public const string SETTINGS_SOUND_OFF_PRESSED = "settingsSoundOff";
    public const string SETTINGS_RESTORE_PURCHASES_PRESSED = "settingsRestorePurchases";
    public const string SETTINGS_NO_ADS_PRESSED = "settingsNoAds";
    public const string SETTINGS_X_PRESSED = "settingsX";
    
}
